/*
 * Builds, in code, the view for one row of a brand points list: a round-framed SVG logo on the
 * left, a vertical pair of labels for the member and ranking position, and a bold points label
 * pushed to the right. Each visual is bound by property name to the row's binding context, so the
 * row shows whatever item the list assigns to it. Fonts are looked up by key through FindResource.
 * It searches the parent elements, then the owning page, then the application resources.
 * parentValues and root are optional, and when they are null those search levels are skipped.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class SummaryPointsBrandPage : ContentPage
    {
        private sealed class BrandPointsItemTemplate
        {
            /// <summary>
            /// Elements searched first for resources, in array order. When null, this level is
            /// skipped.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Page whose Resources are searched after parentValues. When null, this level is
            /// skipped.
            /// </summary>
            internal SummaryPointsBrandPage root;

            /// <summary>
            /// Creates a new, unshared view tree on every call, so each row gets its own controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var image = new SvgCachedImage
                {
                    HeightRequest = 40.0,
                    WidthRequest = 40.0,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The binding has no Source, so the path resolves against the row's binding
                // context and follows the item the list assigns.
                image.SetBinding(CachedImage.SourceProperty, "Imagen");

                var imageLayout = new StackLayout
                {
                    Padding = new Thickness(10.0)
                };
                imageLayout.Children.Add(image);

                // CornerRadius 50 exceeds half of the 60x60 size, so the frame draws as a circle
                // around the 40x40 image plus its 10 of padding on each side (40 + 2×10 = 60).
                var frame = new Frame
                {
                    Padding = new Thickness(0.0),
                    CornerRadius = 50f,
                    HasShadow = false,
                    HeightRequest = 60.0,
                    WidthRequest = 60.0,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = imageLayout
                };

                var logoLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                logoLayout.Children.Add(frame);

                var memberLabel = new Label
                {
                    FontFamily = (string)FindResource("AvenirLight"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center
                };
                memberLabel.SetBinding(Label.TextProperty, "PersonaAfiliada");

                var positionLabel = new Label
                {
                    FontFamily = (string)FindResource("AvenirLight"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center
                };
                positionLabel.SetBinding(Label.TextProperty, "PosicionTop");

                var infoLayout = new StackLayout
                {
                    Margin = new Thickness(5.0, 0.0),
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                infoLayout.Children.Add(memberLabel);
                infoLayout.Children.Add(positionLabel);

                var pointsLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = (string)FindResource("AvenirBlack"),
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center
                };
                pointsLabel.SetBinding(Label.TextProperty, "TextoPuntos");

                // EndAndExpand lets this layout absorb the row's leftover width, which pushes the
                // points text to the right edge.
                var pointsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                pointsLayout.Children.Add(pointsLabel);

                var rowLayout = new StackLayout
                {
                    Padding = new Thickness(10.0, 20.0, 10.0, 15.0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // The order in which children are added gives the left-to-right order: logo, info,
                // points.
                rowLayout.Children.Add(logoLayout);
                rowLayout.Children.Add(infoLayout);
                rowLayout.Children.Add(pointsLayout);
                return rowLayout;
            }

            /// <summary>
            /// Returns the first match found, so a key in a nearer level hides the same key defined
            /// further out.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // Entries that are not VisualElement instances, or that have no Resources,
                        // are passed over.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out value))
                        {
                            return value;
                        }
                    }
                }
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                // Reached when the key exists in none of the levels, including when
                // Application.Current is null.
                return null;
            }
        }
    }
}
