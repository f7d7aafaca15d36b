/*
 * Converts base64 text or raw bytes into an image source; the text is decoded first and then takes
 * the byte path.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace JaldeVia.Test.Utils
{
    public static class Base64Helper
    {
        public static ImageSource ImageFromBase64String(string base64Picture)
        {
            byte[] imageAsBytes = Convert.FromBase64String(base64Picture);
            return ImageFromBytes(imageAsBytes);
        }

        public static ImageSource ImageFromBytes(byte[] imageBytes)
        {
            // Each call of the stream factory builds a new MemoryStream over the same array.
            return ImageSource.FromStream(() => new MemoryStream(imageBytes));
        }
    }
}
