/*
 * Builds, in code, the row view for each mission in a list and resolves named styles and colors by
 * key while doing so. LoadDataTemplate creates a fresh ViewCell whose Frame holds a header line
 * (status, "Tienes hasta" and an end date) and a bordered body (benefit, name, description, five
 * activity bars and a trailing icon). Most text, colors and bar visibility come from bindings to
 * the row item, while fixed styles and colors come from FindStaticResource. Every lookup there
 * must succeed, or building the cell throws.
 */
namespace NorleTro.Views {
    using System.Collections.Generic;
    using Xamarin.Forms;

    public partial class MissionsPage : ContentPage {
        private sealed partial class dx {
            /// <summary>
            /// Returns the first value stored under key, checking the Resources of each
            /// VisualElement in parentValues in the order they are enumerated, then the
            /// application's resources. An earlier parent therefore shadows later ones and the
            /// application. Entries that are not VisualElements are skipped. If no dictionary has
            /// the key, it throws KeyNotFoundException instead of returning null, so a missing
            /// style or color stops the whole template from loading.
            /// </summary>
            private object FindStaticResource(string key) {
                foreach (var parent in parentValues) {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Application.Current can be null, for example when no application object exists
                // yet; that case skips straight to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }

            /// <summary>
            /// Each call creates a new, unshared tree of elements, so every list row gets its own
            /// controls. All bindings here have only a path, so they resolve against the
            /// BindingContext the row inherits, normally the item shown in that row. Children are
            /// added in the order they should appear, and each inner container is filled before it
            /// is attached to its parent.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new ViewCell();
                var cardFrame = new Frame();
                var cardStack = new StackLayout();
                var headerStack = new StackLayout();
                var statusLabel = new Label();
                var untilLabel = new Label();
                var endDateLabel = new Label();
                var bodyFrame = new Frame();
                var bodyStack = new StackLayout();
                var benefitStack = new StackLayout();
                var benefitIcon = new Image();
                var benefitIconSource = new FontImageSource();
                var benefitLabel = new Label();
                var nameLabel = new Label();
                var descriptionLabel = new Label();
                var progressStack = new StackLayout();
                var progressBars = new AbsoluteLayout();
                var recentIcon = new Image();
                var recentIconSource = new FontImageSource();

                cardFrame.SetValue(View.MarginProperty, new Thickness(35, 15));
                cardFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
                // The card background follows the item's ColorEstado, so each mission's state can
                // tint its whole card.
                cardFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorEstado"));
                cardFrame.SetValue(Frame.BorderColorProperty, new Color(0.90588235855102539, 0.90588235855102539, 0.90588235855102539, 1));
                // Frame.CornerRadius is a float property, so the value is given as 10f; SetValue
                // checks the type, and a double would be rejected.
                cardFrame.SetValue(Frame.CornerRadiusProperty, 10f);
                cardFrame.SetValue(Frame.HasShadowProperty, false);
                cardStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
                // Spacing 0 keeps the header and the body frame flush against each other.
                cardStack.SetValue(StackLayout.SpacingProperty, 0.0);
                headerStack.SetValue(View.MarginProperty, new Thickness(16, 5, 10, 5));
                headerStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                headerStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

                statusLabel.SetValue(Label.FontSizeProperty, 12.0);
                statusLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                // The cast fails if the resource under this key is not a Style; the same applies
                // to the Color casts below, which also fail on a null value.
                statusLabel.Style = (Style)FindStaticResource("LabelBold");
                statusLabel.SetBinding(Label.TextProperty, new Binding("Estado"));
                statusLabel.TextColor = (Color)FindStaticResource("TextColorTimepoMisiones");
                statusLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                headerStack.Children.Add(statusLabel);

                untilLabel.SetValue(Label.FontSizeProperty, 12.0);
                untilLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                untilLabel.SetValue(Label.TextProperty, "Tienes hasta");
                untilLabel.TextColor = (Color)FindStaticResource("TextColorTimepoMisiones");
                untilLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                headerStack.Children.Add(untilLabel);

                endDateLabel.SetValue(Label.FontSizeProperty, 12.0);
                endDateLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                endDateLabel.Style = (Style)FindStaticResource("LabelBold");
                // The leading space in the format separates the date from the "Tienes hasta" text
                // beside it, giving day/month/year with two-digit day and month.
                endDateLabel.SetBinding(Label.TextProperty, new Binding("FechaFinActividades", stringFormat: " {0:dd/MM/yyyy}"));
                endDateLabel.TextColor = (Color)FindStaticResource("TextColorTimepoMisiones");
                endDateLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                headerStack.Children.Add(endDateLabel);
                cardStack.Children.Add(headerStack);

                // The negative top margin pulls the body frame up by one unit over the header
                // area.
                bodyFrame.SetValue(View.MarginProperty, new Thickness(0, -1, 0, 0));
                bodyFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(15, 5, 0, 10));
                // Same border color as the outer card frame, so both outlines match.
                bodyFrame.SetValue(Frame.BorderColorProperty, new Color(0.90588235855102539, 0.90588235855102539, 0.90588235855102539, 1));
                bodyFrame.SetValue(Frame.HasShadowProperty, false);
                benefitStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                benefitIcon.SetValue(View.MarginProperty, new Thickness(0, 0, 10, 0));
                benefitIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                benefitIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                // Icon fonts are named per platform: iOS takes the font family name, Android takes
                // the font file with a "#" suffix. On any other platform FontFamily stays null and
                // the default font is used, in which the glyph may not exist.
                benefitIconSource.FontFamily = Device.RuntimePlatform == Device.iOS ? "Cyrivikicon"
                    : Device.RuntimePlatform == Device.Android ? "Cyrivikicons.ttf#" : null;
                benefitIconSource.SetValue(FontImageSource.GlyphProperty, "\uE90B");
                benefitIconSource.SetValue(FontImageSource.SizeProperty, 25.0);
                benefitIconSource.SetValue(FontImageSource.ColorProperty, Color.Black);
                benefitIcon.SetValue(Image.SourceProperty, benefitIconSource);
                benefitStack.Children.Add(benefitIcon);

                benefitLabel.SetValue(Label.FontSizeProperty, 15.0);
                benefitLabel.Style = (Style)FindStaticResource("LabelBold");
                benefitLabel.SetBinding(Label.TextProperty, new Binding("Beneficio"));
                benefitStack.Children.Add(benefitLabel);
                bodyStack.Children.Add(benefitStack);

                nameLabel.Style = (Style)FindStaticResource("TitleMision");
                nameLabel.SetBinding(Label.TextProperty, new Binding("Nombre"));
                bodyStack.Children.Add(nameLabel);

                descriptionLabel.SetValue(Label.FontSizeProperty, 14.0);
                descriptionLabel.Style = (Style)FindStaticResource("TitleMision");
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Descripcion"));
                bodyStack.Children.Add(descriptionLabel);

                progressStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                progressStack.SetValue(StackLayout.SpacingProperty, 0.0);
                // The five bars are placed by proportional bounds: x is a fraction of the free
                // width, parent width minus bar width, and width and height are fractions of the
                // layout. With a 300-wide layout each bar is 0.163 × 300 = 48.9 wide, and bar n
                // starts at x × (300 − 48.9), so at 0, 50.2, 100.4, 150.7 and 200.9. Steps of 50.2
                // leave a small gap between bars.
                progressBars.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                progressBars.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

                var firstBar = new BoxView();
                firstBar.SetValue(View.MarginProperty, new Thickness(3, 0));
                firstBar.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0, 1, 0.163, 1));
                // Y is not in the flags, so the 1 in the bounds is an absolute offset, while width
                // 0.163 and height 1 are proportional, so the bar spans the layout's full height.
                firstBar.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
                firstBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorActividad1"));
                firstBar.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(3));
                firstBar.SetValue(VisualElement.HeightRequestProperty, 6.0);
                // Visibility binds to Actividad1, which must give a bool; each of the five bars
                // shows or hides independently through its own ActividadN property. A hidden bar
                // leaves its slot empty and does not shift the others.
                firstBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("Actividad1"));
                firstBar.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                progressBars.Children.Add(firstBar);

                // The second through fifth bars repeat the first, moving x by 0.2 each time. Only
                // the first bar sets VerticalOptions and uses a height of 6 and corner radius 3,
                // against 5 and 2.5 for the rest.
                var secondBar = new BoxView();
                secondBar.SetValue(View.MarginProperty, new Thickness(3, 0));
                secondBar.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.2, 1, 0.163, 1));
                secondBar.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
                secondBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorActividad2"));
                secondBar.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(2.5));
                secondBar.SetValue(VisualElement.HeightRequestProperty, 5.0);
                secondBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("Actividad2"));
                progressBars.Children.Add(secondBar);

                var thirdBar = new BoxView();
                thirdBar.SetValue(View.MarginProperty, new Thickness(3, 0));
                thirdBar.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.4, 1, 0.163, 1));
                thirdBar.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
                thirdBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorActividad3"));
                thirdBar.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(2.5));
                thirdBar.SetValue(VisualElement.HeightRequestProperty, 5.0);
                thirdBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("Actividad3"));
                progressBars.Children.Add(thirdBar);

                var fourthBar = new BoxView();
                fourthBar.SetValue(View.MarginProperty, new Thickness(3, 0));
                fourthBar.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.6, 1, 0.163, 1));
                fourthBar.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
                fourthBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorActividad4"));
                fourthBar.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(2.5));
                fourthBar.SetValue(VisualElement.HeightRequestProperty, 5.0);
                fourthBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("Actividad4"));
                progressBars.Children.Add(fourthBar);

                var fifthBar = new BoxView();
                fifthBar.SetValue(View.MarginProperty, new Thickness(3, 0));
                fifthBar.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0.8, 1, 0.163, 1));
                fifthBar.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
                fifthBar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorActividad5"));
                fifthBar.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(2.5));
                fifthBar.SetValue(VisualElement.HeightRequestProperty, 5.0);
                fifthBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("Actividad5"));
                progressBars.Children.Add(fifthBar);
                progressStack.Children.Add(progressBars);

                recentIcon.SetValue(View.MarginProperty, new Thickness(0, 0, 10, 0));
                recentIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                recentIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                // Same per-platform font selection as the benefit icon, using a different icon
                // font.
                recentIconSource.FontFamily = Device.RuntimePlatform == Device.iOS ? "fontello"
                    : Device.RuntimePlatform == Device.Android ? "fontello.ttf#" : null;
                recentIconSource.SetValue(FontImageSource.GlyphProperty, "\uE87B");
                recentIconSource.SetValue(FontImageSource.SizeProperty, 25.0);
                // Unlike the fixed black benefit icon, this icon's color is bound to
                // ColorMasReciente, so it can change per item.
                recentIconSource.SetBinding(FontImageSource.ColorProperty, new Binding("ColorMasReciente"));
                recentIcon.SetValue(Image.SourceProperty, recentIconSource);
                progressStack.Children.Add(recentIcon);
                bodyStack.Children.Add(progressStack);
                // Frame content is set through ContentView.ContentProperty, since Frame derives
                // from ContentView.
                bodyFrame.SetValue(ContentView.ContentProperty, bodyStack);
                cardStack.Children.Add(bodyFrame);
                cardFrame.SetValue(ContentView.ContentProperty, cardStack);
                // The outer frame is the cell's only view; the returned ViewCell is typed as
                // object, so callers receive it without its type.
                cell.View = cardFrame;
                return cell;
            }
        }
    }
}
