/*
 * Turns a byte array from a binding into a BitmapImage decoded at a height of 30 pixels; the
 * conversion is one-way and ConvertBack throws.
 */
using System;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ZenleVik.Shared.Converters
{
    public class ByteToBitmapImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any value that is not a byte array yields an empty string instead of an
            // image.
            if (!(value is byte[]))
            {
                return string.Empty;
            }

            BitmapImage bitmapImage = new BitmapImage();
            using (MemoryStream ms = new MemoryStream((byte[])value))
            {
                bitmapImage.BeginInit();
                // OnLoad reads the whole stream during EndInit, which is what lets the
                // MemoryStream be disposed when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.DecodePixelHeight = 30;
                bitmapImage.StreamSource = ms;
                bitmapImage.EndInit();
            }

            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
