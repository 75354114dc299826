using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorleTro.Helpers
{
    /// <summary>
    /// Turns true into false and false into true, both ways; a value that is not a bool counts
    /// as false.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
