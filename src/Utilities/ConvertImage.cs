/*
 * Converts between images and base64 data-URI strings. Base64ToImage decodes the text after the
 * first comma into an ImageSource that reads from an in-memory stream. ImageToBase64 reads a whole
 * stream into a "data:image/png;base64,..." string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace EVTANEX.Utilities
{
    public static class ConvertImage
    {
        /// <summary>
        /// Converte uma string base 64 para Imagem
        /// </summary>
        public static ImageSource Base64ToImage(string pBase64)
        {
            // The input must carry a header ending in a comma, such as "data:image/png;base64,".
            // With no comma the index 1 throws IndexOutOfRangeException.
            var subbase = pBase64.Split(',')[1];
            byte[] imageByte = Convert.FromBase64String(subbase);

            var image = new Image
            {
                Source = ImageSource.FromStream(() => new MemoryStream(imageByte))
            };

            return image.Source;
        }

        /// <summary>
        /// Coverte uma imagem para o formato BASE64
        /// </summary>
        public static string ImageToBase64(Stream pStream)
        {
            // The caller's stream is disposed once it has been copied.
            using (pStream)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    pStream.CopyTo(ms);
                    byte[] bArray = ms.ToArray();

                    string base64String = Convert.ToBase64String(bArray);
                    // The media type is always "png", whatever format the stream's bytes hold.
                    return string.Format("data:image/{0};base64,{1}", "png", base64String);
                }
            }
        }
    }
}
