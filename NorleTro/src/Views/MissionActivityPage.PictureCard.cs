/*
 * Builds the data template for mission cards: each card is a rounded, clipped frame holding an
 * absolute layout, where a cached image covers the whole area and a footer strip pinned to the
 * bottom shows the status text and a white icon. The image and label bind to each item's URLImagen
 * and Estado properties. The style and border color come from BuscarRecurso, which checks the
 * page's resources before the application's.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class MissionActivityPage : ContentPage
    {
        private DataTemplate CrearPlantillaMision()
        {
            // The factory runs each time the template is loaded, so every card gets its own set of
            // views.
            return new DataTemplate(() =>
            {
                var imagenMision = new CachedImage
                {
                    Aspect = Aspect.Fill,
                    HeightRequest = 150,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(imagenMision, 0);
                // With SizeProportional, width and height 1 mean the full size of the layout,
                // while the 0,0 position stays absolute, so the image covers the card from its
                // top-left corner.
                AbsoluteLayout.SetLayoutBounds(imagenMision, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(imagenMision, AbsoluteLayoutFlags.SizeProportional);
                imagenMision.SetBinding(CachedImage.SourceProperty, "URLImagen");
                imagenMision.Style = (Style)BuscarRecurso("ImageFromUrl");

                var lblEstado = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                lblEstado.SetBinding(Label.TextProperty, "Estado");

                var icono = new FontImageSource
                {
                    FontFamily = Device.RuntimePlatform == Device.iOS
                        ? "Cyrivikicon"
                        : Device.RuntimePlatform == Device.Android ? "Cyrivikicons.ttf#" : null,
                    Glyph = "\uE98E",
                    Size = 20,
                    Color = Color.White
                };

                var imgIcono = new Image
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Source = icono
                };

                var pieMision = new StackLayout
                {
                    Margin = new Thickness(10, 0, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // PositionProportional with y=1 aligns the footer's bottom edge with the layout's
                // bottom, width 1 spans the full width, and the 40 height stays absolute because
                // height is not proportional.
                AbsoluteLayout.SetLayoutBounds(pieMision, new Rectangle(0, 1, 1, 40));
                AbsoluteLayout.SetLayoutFlags(pieMision, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                pieMision.Children.Add(lblEstado);
                pieMision.Children.Add(imgIcono);

                var contenido = new AbsoluteLayout();
                contenido.Children.Add(imagenMision);
                contenido.Children.Add(pieMision);

                return new Frame
                {
                    Margin = new Thickness(12),
                    Padding = new Thickness(0),
                    BorderColor = (Color)BuscarRecurso("BordercolorFrameGray"),
                    CornerRadius = 10,
                    IsClippedToBounds = true,
                    Content = contenido
                };
            });
        }

        /// <summary>
        /// Looks up a key in the page's own resources first, then in the application's, so page
        /// entries override application-wide ones.
        /// </summary>
        private object BuscarRecurso(string llave)
        {
            if (Resources != null && Resources.TryGetValue(llave, out var valor))
                return valor;
            return Application.Current.Resources[llave];
        }
    }
}
