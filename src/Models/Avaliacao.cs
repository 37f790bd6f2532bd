/*
 * Holds one rating of a Palestra as the events API exchanges it. With opt-in serialization only
 * attributed members go to JSON, three of them under Portuguese names, and Participante is left
 * out.
 */
using Newtonsoft.Json;
using System;

namespace EVTANEX.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Avaliacao
    {
        [JsonProperty]
        public Guid Id { get; set; }
        [JsonProperty("Observacao")]
        public string Text { get; set; }
        [JsonProperty("Nota")]
        public int Rating { get; set; }
        [JsonProperty("UserName")]
        public string Username { get; set; }
        [JsonProperty]
        public Palestra Palestra { get; set; }
        [JsonProperty]
        public int PalestraId {
            get { return Palestra.Id;}
        
        }
        public Participante Participante { get; set; }
    }
}
