/*
 * Builds the page's item template in code: each item is a rounded, shadowless frame holding a
 * stacked cached image, a name and a points line, all bound to properties of the item's binding
 * context. The template is stored in the DataTemplate member, so the bindings only resolve once an
 * item is created from it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        void LoadDataTemplate()
        {
            // The factory lambda runs once for each item created from the template, so each item
            // gets its own gesture, frame and views.
            var template = new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The tap passes the bound IDPremio as its CommandParameter, which reaches the
                // Tapped handler as the event's Parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("IDPremio"));
                tapGesture.Tapped += TapGestureRecognizer_TappedImage;

                var root = new Frame
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(0),
                    BorderColor = (Color)Application.Current.Resources["BordercolorFrameGray"],
                    CornerRadius = 7,
                    HasShadow = false,
                    GestureRecognizers =
                {
                    tapGesture,
                },
                };

                var image = new FFImageLoading.Forms.CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    Margin = new Thickness(1),
                    CacheType = FFImageLoading.Cache.CacheType.All,
                    DownsampleToViewSize = true,
                    HeightRequest = 150,
                    WidthRequest = 150
                };
                image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ImagenRutaAbs"));

                var nameLabel = new Label
                {
                    Margin = new Thickness(10,0),
                    FontSize=18,
                    HorizontalTextAlignment = TextAlignment.Start,
                    MaxLines=2,
                    Style = (Style)Application.Current.Resources["LabelBold"], // use it resource xaml
                    TextColor = (Color)Application.Current.Resources["ColorTextoGrisClaro"]
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Nombre"));

                var pointsLabel = new Label
                {
                    Margin = new Thickness(10,0,0,10),
                    FontSize=18,
                    Style = (Style)Application.Current.Resources["LabelBold"], // use it resource xaml
                    TextColor = (Color)Application.Current.Resources["PrimaryColor"]
                };
                pointsLabel.SetBinding(Label.TextProperty, new Binding("PuntosTexto"));

                var item = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0, 5, 0, 0),
                    Spacing = 0,
                    Children =
                    {
                        image,
                        nameLabel,
                        pointsLabel
                    }
                };

                root.Content = item;
                return root;
            });
            // Only the template is assigned here; no items exist yet.
            DataTemplate = template;
        }
    }
}
