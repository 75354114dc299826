/*
 * Builds an award list cell in code: an image, a name of up to two lines and a points row, stacked
 * inside a rounded frame that reports taps to TapGestureRecognizer_TappedImage. Every binding is a
 * property path, so it resolves against whatever BindingContext the cell receives. Styles and
 * colors are looked up through FindTemplateResource.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class MainPage : ContentPage
    {
        private object FindTemplateResource(string key)
        {
            // Page resources are checked first, so a page-level key with the same name overrides
            // the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            // A key missing from both dictionaries fails here at the indexer instead of returning
            // null.
            return Application.Current.Resources[key];
        }

        private ViewCell CreatePremioCell()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            // The tap carries the bound item's IDPremio as its parameter, so the handler can tell
            // which award was tapped.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IDPremio");
            tapGestureRecognizer.Tapped += TapGestureRecognizer_TappedImage;

            var cachedImage = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 145.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)FindTemplateResource("ImageFromUrl"),
                VerticalOptions = LayoutOptions.Start
            };
            cachedImage.SetBinding(CachedImage.SourceProperty, "ImagenRutaAbs");

            var nombreLabel = new Label
            {
                Margin = new Thickness(10.0, 13.0),
                FontSize = 18.0,
                HorizontalTextAlignment = TextAlignment.Start,
                MaxLines = 2,
                Style = (Style)FindTemplateResource("TitleMision"),
                TextColor = (Color)FindTemplateResource("ColorTextoGrisClaro"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            nombreLabel.SetBinding(Label.TextProperty, "NombreCorto");

            var puntosLabel = new Label
            {
                FontSize = 18.0,
                Style = (Style)FindTemplateResource("LabelBold"),
                TextColor = (Color)FindTemplateResource("PrimaryColor")
            };
            // N0 adds group separators and drops decimals according to the current culture, so
            // 12500 shows as "12,500" under en-US.
            puntosLabel.SetBinding(Label.TextProperty, "Puntos", stringFormat: "{0:N0}");

            var tipoPuntoLabel = new Label
            {
                FontSize = 18.0,
                Style = (Style)FindTemplateResource("LabelBold"),
                TextColor = (Color)FindTemplateResource("PrimaryColor")
            };
            tipoPuntoLabel.SetBinding(Label.TextProperty, "TipoPunto");

            // The -10 top margin cancels most of the name label's 13 bottom margin, leaving a gap
            // of 3 between the name and the points.
            var puntosLayout = new StackLayout
            {
                Margin = new Thickness(10.0, -10.0, 10.0, 10.0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 5.0,
                VerticalOptions = LayoutOptions.End
            };
            puntosLayout.Children.Add(puntosLabel);
            puntosLayout.Children.Add(tipoPuntoLabel);

            var contentLayout = new StackLayout
            {
                Spacing = 0.0
            };
            contentLayout.Children.Add(cachedImage);
            contentLayout.Children.Add(nombreLabel);
            contentLayout.Children.Add(puntosLayout);

            // Zero padding plus clipping lets the image fill to the edges and still follow the 10
            // corner radius.
            var frame = new Frame
            {
                Padding = new Thickness(0.0),
                BorderColor = (Color)FindTemplateResource("BordercolorFrameGray"),
                CornerRadius = 10f,
                HasShadow = false,
                IsClippedToBounds = true,
                Content = contentLayout
            };
            // The recognizer sits on the frame, so a tap anywhere on the card fires it, not only a
            // tap on the image.
            frame.GestureRecognizers.Add(tapGestureRecognizer);

            var contentView = new ContentView
            {
                Padding = new Thickness(0.0),
                Content = frame
            };

            return new ViewCell
            {
                View = contentView
            };
        }
    }
}
