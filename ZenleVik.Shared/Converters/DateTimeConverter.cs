/*
 * Formats a bound DateTime as text in one of four short or long time or date forms, chosen by the
 * converter parameter; the conversion is one-way and ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace ZenleVik.Shared.Converters
{
    public class DateTimeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            // A value that is not a DateTime and a missing or non-string parameter both give an
            // empty string rather than an error.
            if (!(value is DateTime))
            {
                return string.Empty;
            }

            var parm = parameter as string;
            if (parm == null)
            {
                return string.Empty;
            }

            // The parameter is matched after upper-casing, so "shortDate" selects
            // ToShortDateString; any other text falls through to an empty string, and the formats
            // follow the thread's current culture, not the culture argument.
            switch (parm.ToUpperInvariant())
            {
                case "SHORTTIME":
                    return ((DateTime)value).ToShortTimeString();
                case "LONGTIME":
                    return ((DateTime)value).ToLongTimeString();
                case "SHORTDATE":
                    return ((DateTime)value).ToShortDateString();
                case "LONGDATE":
                    return ((DateTime)value).ToLongDateString();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
