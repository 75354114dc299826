using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorleTro.Helpers
{
    /// <summary>
    /// Changes a text's case: parameter "L" to lower case, "U" to upper case; any other is left as
    /// it is.
    /// </summary>
    public class ToLowerUperValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (text == null)
            {
                return value;
            }
            switch (parameter as string)
            {
                case "L":
                    return text.ToLower();
                case "U":
                    return text.ToUpper();
                default:
                    return text;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
