/*
 * Shows alerts and action sheets on the app's current main page through Xamarin.Forms and returns
 * the user's choice. Action sheets always offer Cancelar as the cancel button. NotifyAsync shows
 * its alert on the detail page when the main page is a master-detail page, and on the main page
 * otherwise.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EVTANEX.Services
{
	class Message : IMessage
	{
		/// <summary>
		/// Passing null as the destruction text means no destructive button is shown.
		/// </summary>
		public async Task<string> DisplayActionSheet(string pTitle, string[] pButtons)
		{
			return await Application.Current.MainPage.DisplayActionSheet(pTitle, "Cancelar", null, pButtons);
		}
		public async Task<string> DisplayActionSheet(string pTitle, string pDestruction, string[] pButtons)
		{
			return await Application.Current.MainPage.DisplayActionSheet(pTitle, "Cancelar", pDestruction, pButtons);
		}

		public async Task NotifyAsync(string title, string message)
		{
			MasterDetailPage master = Application.Current.MainPage as MasterDetailPage;
			
			if(master == null)
			{
				
				await Application.Current.MainPage.DisplayAlert(title, message, "Ok");
				return;
			}

			// Expects Detail to be a NavigationPage; any other detail type leaves detail null, and
			// the next line throws.
			NavigationPage detail = master.Detail as NavigationPage;
			await detail.DisplayAlert(title, message, "Ok");
		}

		public async Task<bool> ShowQuestion(string title, string message, string buttonAccept, string buttonCancel)
		{
			// Returns true when buttonAccept is chosen and false for buttonCancel.
			return await Application.Current.MainPage.DisplayAlert(title, message, buttonAccept, buttonCancel);
		}
	}
}
