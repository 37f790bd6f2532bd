/*
 * Saves, exposes and deletes a single username and password pair, and reports whether one exists.
 */
namespace EVTANEX.Services
{
    public interface ICredential
    {
        string Username { get; }
        string Password { get; }
        bool CredentialExists { get; }
        void DeleteCredentials();
        void SaveCredentials(string username, string password);
    }
}
