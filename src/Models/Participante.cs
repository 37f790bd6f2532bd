/*
 * A participant's profile data, serialized with Newtonsoft.Json. The photo travels as a base64
 * string. Foto converts it to an ImageSource on every read, is left out of JSON, and gives null
 * when no image is set.
 */
using EVTANEX.Utilities;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace EVTANEX.Models
{
    public class Participante
    {
        public string Id { get; set; }
        /// <summary>
        /// The attendee's CPF.
        /// </summary>
        public string Username { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string Cargo { get; set; }
        public string Empresa { get; set; }
        public string Site { get; set; }
        public string ImageBase64 { get; set; }
        public string MiniCurriculo { get; set; }

        [JsonIgnore]
        public ImageSource Foto
        {
            get { return string.IsNullOrEmpty(ImageBase64) ? null : ConvertImage.Base64ToImage(ImageBase64); }
        }
    }
}
