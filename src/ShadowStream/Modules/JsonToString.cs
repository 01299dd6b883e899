using System;
using System.Drawing;
using System.IO;


namespace ShadowStream.Modules
{
    public class JsonToString
    {
        public System.Drawing.Bitmap Base64StringToBitmap(string base64String)
        {
            // Throws FormatException if the text is not valid Base64.
            byte[] imageBytes = Convert.FromBase64String(base64String);
            using (var ms = new MemoryStream(imageBytes))
            {
                // GDI+ needs the source stream kept open for the Bitmap's lifetime, so a copy is
                // returned before this stream is disposed.
                using (var image = new System.Drawing.Bitmap(ms))
                    return new System.Drawing.Bitmap(image);
            }
        }

        public string BitmapToBase64String(System.Drawing.Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                // PNG keeps the image lossless, so the round trip through Base64 does not lose
                // detail.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byte[] imageBytes = ms.ToArray();
                return Convert.ToBase64String(imageBytes);
            }
        }

    }
}
