// Stand-in for Xamarin.Auth's account store: the phone's keychain, kept as a JSON file in the
// app's data folder (APP_DATA_DIR, else ./appdata) so a remembered login survives a restart.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        static readonly object fileLock = new object();

        static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("APP_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "appdata");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "accounts.json");
            }
        }

        public static AccountStore Create() => new AccountStore();

        Dictionary<string, List<Account>> Read()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(File.ReadAllText(path))
                : new Dictionary<string, List<Account>>();
        }

        void Change(string serviceId, Action<List<Account>> change)
        {
            lock (fileLock)
            {
                var all = Read();
                if (!all.TryGetValue(serviceId, out var accounts))
                    all[serviceId] = accounts = new List<Account>();
                change(accounts);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
        }

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (fileLock)
                return Read().TryGetValue(serviceId, out var accounts) ? accounts : Enumerable.Empty<Account>();
        }

        /// <summary>
        /// Replaces an account of the same username.
        /// </summary>
        public void Save(Account account, string serviceId) =>
            Change(serviceId, accounts =>
            {
                accounts.RemoveAll(a => a.Username == account.Username);
                accounts.Add(account);
            });

        public void Delete(Account account, string serviceId) =>
            Change(serviceId, accounts => accounts.RemoveAll(a => a.Username == account.Username));
    }
}
