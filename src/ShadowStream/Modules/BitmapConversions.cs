/*
 * Converts between GDI+ bitmaps and WPF BitmapImage objects by encoding to PNG in a memory stream
 * and decoding those bytes on the other side.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;

namespace ShadowStream.Modules
{
    public class BitmapConversions
    {
        public static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinds after saving, since the decoder reads from the stream's current
                // position.
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad decodes all pixels during EndInit, so the image no longer needs the
                // stream once the using block disposes it.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze(); // Optional: to allow cross-thread usage
                return bitmapImage;
            }
        }
        public static System.Drawing.Bitmap BitmapImageToBitmap(BitmapImage bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                // PNG keeps the pixels lossless, including any alpha channel, on the way back to
                // GDI+.
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                outStream.Seek(0, SeekOrigin.Begin);
                // A Bitmap read from a stream needs that stream for its lifetime, so a copy is
                // returned before outStream is disposed.
                using (var image = new Bitmap(outStream))
                    return new Bitmap(image);
            }
        }
    }



}
