/*
 * Converts between bool and Visibility for WPF bindings, mapping true to Visible and false to
 * Hidden so the element keeps its layout space; ConvertBack maps only Visible back to true.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ZenleVik.Shared.Converters
{
    public class BooleanToVisibilityHiddenConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            // Any non-bool value, null included, throws instead of falling back to a default.
            if (!(value is bool))
            {
                throw new ArgumentException("BooleanToVisibilityHiddenConverter requires bool");
            }

            return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is Visibility))
            {
                throw new ArgumentException("BooleanToVisibilityHiddenConverter requires Visibility");
            }
            // Hidden and Collapsed both come back as false.
            return (((Visibility)value) == Visibility.Visible) ? true : false;
        }

        #endregion
    }
}
