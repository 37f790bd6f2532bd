/*
 * Keeps one username and password pair in the platform account store under the service name
 * App.Name, through Xamarin.Auth. Every member opens a new store and reads only the first account
 * found for that service. The password lives in the account's Password property.
 */
using System.Linq;
using Xamarin.Auth;
using Xamarin.Forms;

namespace EVTANEX.Services
{
    public class Credential : ICredential
    {
		public string Username
		{
			get
			{
				return AccountStore.Create().FindAccountsForService(App.Name).FirstOrDefault()?.Username;
			}
		}
		public string Password
		{
			get
			{
				// Returns null when no account exists, because the ?. stops before the Properties
				// lookup.
				return AccountStore.Create().FindAccountsForService(App.Name).FirstOrDefault()?.Properties["Password"];
			}
		}

		public bool CredentialExists
		{
			get
			{
				if(!AccountStore.Create().FindAccountsForService(App.Name).Any())
				{
					return false;
				}
				return true;
			}
		}

		public void DeleteCredentials()
		{
			if (!CredentialExists)
			{
				return;
			}

			// Only the first account for the service is deleted, matching the one the getters
			// read.
			var account = AccountStore.Create().FindAccountsForService(App.Name).FirstOrDefault();

			AccountStore.Create().Delete(account, App.Name);
		}

		public void SaveCredentials(string username, string password)
		{
			// Blank or whitespace input is dropped silently, so the caller cannot tell whether
			// anything was saved.
			if(string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
			{
				return;
			}

			var account = new Account
			{
				Username = username
			};

			account.Properties.Add("Password", password);
			AccountStore.Create().Save(account, App.Name);
		}
    }
}
