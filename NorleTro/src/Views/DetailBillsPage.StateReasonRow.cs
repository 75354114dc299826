/*
 * Builds the row template for a list on the bill detail page, where each row is a two-column grid
 * with a font icon on the left and a label showing the item itself. The icon colour and label
 * style come through FindResource, which checks the page's resources first and then the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailBillsPage : ContentPage
    {
        private DataTemplate CreateEstadoItemTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own grid,
            // image and label instead of sharing one.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The Auto column fits the icon's width, and the Star column gives the label all
                // remaining space.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                string fontFamily;
                // Each platform names the icon font in its own form, and on any other platform the
                // null value leaves the default font.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        fontFamily = "Cyrivikicon";
                        break;
                    case Device.Android:
                        fontFamily = "Cyrivikicons.ttf#";
                        break;
                    default:
                        fontFamily = null;
                        break;
                }

                var icon = new Image
                {
                    Margin = new Thickness(15, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = new FontImageSource
                    {
                        FontFamily = fontFamily,
                        Glyph = "\uE98E",
                        Size = 30,
                        Color = (Color)FindResource("TextColor")
                    }
                };
                Grid.SetColumn(icon, 0);
                grid.Children.Add(icon);

                var label = new Label
                {
                    Style = (Style)FindResource("SmallRegular"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Binding to "." uses the whole list item as the text, so each row shows that
                // item's string form.
                label.SetBinding(Label.TextProperty, new Binding("."));
                Grid.SetColumn(label, 1);
                grid.Children.Add(label);

                // A list's item template has to produce a Cell, so the grid is wrapped in a
                // ViewCell.
                return new ViewCell { View = grid };
            });
        }

        private object FindResource(string key)
        {
            // The null check lets the lookup skip to application resources when the page defines
            // none.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
