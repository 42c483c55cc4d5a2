/*
 * Value converter that turns a Uri or a path string into a BitmapImage. It uses OnLoad caching,
 * which reads the whole image into memory at EndInit so the source file is not held open
 * afterwards. Other value types and blank strings give null, and converting back is not supported,
 * so this suits one-way bindings only.
 */
namespace ZenleVik.UI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    public class ImageCacheConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string uri = null;

            if (value is Uri)
            {
                // For a file URI, LocalPath gives the plain file system path.
                uri = ((Uri)value).LocalPath;
            }
            else if (value is string)
            {
                uri = (string)value;
            }
            else
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(uri))
            {
                return null;
            }

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            // new Uri needs an absolute path or URI; a relative string throws UriFormatException
            // here.
            bitmapImage.UriSource = new Uri(uri);
            bitmapImage.EndInit();
            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("Not implemented.");
        }
    }
}
