/*
 * Loads pictures from files, rotates them, and encodes them as JPEG bytes, optionally scaled so
 * the longer side has a given size. Resizing from bytes decodes them first and then takes the same
 * path as resizing a BitmapSource.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZenleVik.Utils
{
    /// <summary>
    /// Loading, rotating, resizing and JPEG encoding of pictures.
    /// </summary>
    public static class ImageUtils
    {
        public static BitmapImage LoadImage(string path)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file isn't held open. Freeze lets
            // the image be used from other threads.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            image.EndInit();
            image.Freeze();
            return image;
        }

        public static BitmapSource RotateImage(BitmapSource image, double degrees)
        {
            return new TransformedBitmap(image, new RotateTransform(degrees));
        }

        public static byte[] ImageToArray(BitmapSource image, int quality)
        {
            // quality is the JPEG level from 1 to 100; a higher level keeps more detail and gives
            // larger output.
            var encoder = new JpegBitmapEncoder { QualityLevel = quality };
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The picture scaled so that its longer side is maxDimension, as JPEG bytes.
        /// </summary>
        public static byte[] ResizeImage(BitmapSource image, int maxDimension, int quality)
        {
            // Example: a 4000×3000 picture with maxDimension 800 gives scale 0.2, so 800×600. A
            // picture smaller than maxDimension is scaled up.
            double scale = (double)maxDimension / Math.Max(image.PixelWidth, image.PixelHeight);
            return ImageToArray(new TransformedBitmap(image, new ScaleTransform(scale, scale)), quality);
        }

        public static byte[] ResizeImage(byte[] imageData, int maxDimension, int quality)
        {
            using (var ms = new MemoryStream(imageData))
            {
                // OnLoad decodes the picture before the stream is disposed at the end of the using
                // block.
                var frame = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                return ResizeImage(frame, maxDimension, quality);
            }
        }
    }
}
