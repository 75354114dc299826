using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorleTro.Converters
{
    /// <summary>
    /// The converter Styles/BaseStyles.xaml gives under the key SpanishAccentConverter (menu tile
    /// captions in MainPage.xaml). Nothing the app shows rests on a change of the text, so the
    /// caption passes as it is.
    /// </summary>
    public class SpanishAccentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
