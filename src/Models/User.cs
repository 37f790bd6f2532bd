/*
 * Username, password and a Remember flag, passed to Api calls.
 */
namespace EVTANEX.Models
{
    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool Remember { get; set; }
    }
}
