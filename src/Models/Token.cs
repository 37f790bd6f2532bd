namespace EVTANEX.Models
{
    public class Token
    {
        public string AccessToken { get; set; }
        /// <summary>
        /// The participant's profile as a JSON string.
        /// </summary>
        public string Profile { get; set; }
    }
}
