/*
 * Builds the visual tree for one movement row on each call to LoadDataTemplate: a round frame
 * holding an SVG icon, above a white box with a reason line and a points line, all bound by
 * property name to the row's binding context. Fonts and the text color come from FindResource,
 * which reads parentValues, so that field must be filled before the template is loaded if
 * page-level resources are to be found.
 */
using Xamarin.Forms;
using FFImageLoading.Svg.Forms;

namespace NorleTro.Views {
    public partial class SummaryPointsBrandPage : ContentPage {
        private sealed partial class fv
        {
            /// <summary>
            /// FindResource searches these front to back, so the first element whose Resources hold
            /// a key wins over later ones and over the application.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate ()
            {
                // The 40x40 icon fits the 60x60 frame exactly, because the stack's padding of 10
                // on each side leaves 60 minus 2×10, which is 40.
                var icon = new SvgCachedImage
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                icon.SetBinding (FFImageLoading.Forms.CachedImage.SourceProperty, "Icono");

                var iconFrame = new Frame
                {
                    Padding = 0,
                    BackgroundColor = new Color (0.95686274766922, 0.95686274766922, 0.9529411792755127, 1),
                    CornerRadius = 30,
                    HasShadow = false,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = new StackLayout
                    {
                        Padding = 10,
                        Children = { icon }
                    }
                };

                var reasonLabel = new Label
                {
                    FontFamily = (string)FindResource ("AvenirBlack"),
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    MaxLines = 2,
                    TextColor = (Color)FindResource ("TextColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                reasonLabel.SetBinding (Label.TextProperty, "CausalTransaccion");

                var pointsLabel = new Label
                {
                    FontFamily = (string)FindResource ("CalibriCursiva"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center
                };
                pointsLabel.SetBinding (Label.TextProperty, "PuntosDescripcion");

                var textStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children = { reasonLabel, pointsLabel }
                };

                var textBox = new StackLayout
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 110,
                    Children = { textStack }
                };

                return new StackLayout
                {
                    Padding = 0,
                    Children = { iconFrame, textBox }
                };
            }

            private object FindResource (string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Non-visual parents and elements without a Resources dictionary are
                        // skipped rather than ending the search.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out var appValue))
                    return appValue;
                // A key found nowhere yields null, which the string casts for font families pass
                // through as a null FontFamily.
                return null;
            }
        }
    }
}
