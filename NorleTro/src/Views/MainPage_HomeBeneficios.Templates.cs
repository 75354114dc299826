using FFImageLoading.Svg.Forms;
using Sharpnado.Presentation.Forms.RenderedViews;
using NorleTro.Controls;
using Xamarin.Forms;

namespace NorleTro.Views
{
    /// <summary>
    /// What the page built in code (MainPage_HomeBeneficios.Layout) uses beside it: the named views it
    /// keeps, and the item templates of the banner carousel, the menu tiles and the merchant rows.
    /// </summary>
    public partial class MainPage_HomeBeneficios
    {
        private MainPage_HomeBeneficios root;
        private ScrollView MyScrollView;
        private HorizontalListView MyListView;
        private ListView ListViewProductosDestacados;

        private sealed partial class dn
        {
            internal MainPage_HomeBeneficios root;
        }

        /// <summary>
        /// A banner: its image.
        /// </summary>
        private sealed class SliderItemTemplate
        {
            internal MainPage_HomeBeneficios root;

            internal object LoadDataTemplate()
            {
                var image = new Image { Aspect = Aspect.AspectFit };
                image.SetBinding(Image.SourceProperty, "ImagenURL");
                return image;
            }
        }

        /// <summary>
        /// A menu tile: the icon in a round frame over the menu text; a tap goes to
        /// TapGestureRecognizer_Menu with the menu id.
        /// </summary>
        private sealed class MenuItemTemplate
        {
            internal MainPage_HomeBeneficios root;

            internal object LoadDataTemplate()
            {
                var tile = new StackLayout { Spacing = 2 };
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "IDMenu");
                tap.Tapped += root.TapGestureRecognizer_Menu;
                tile.GestureRecognizers.Add(tap);

                var icon = new SvgCachedImage
                {
                    HeightRequest = AppScreen.WidthILogotemsGridMenu,
                    WidthRequest = AppScreen.WidthILogotemsGridMenu,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                icon.SetBinding(SvgCachedImage.SourceProperty, "SVGIcon");
                tile.Children.Add(new Frame
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Padding = new Thickness(0),
                    BorderColor = (Color)Application.Current.Resources["BorderColorFrameProd"],
                    CornerRadius = AppScreen.CornerRadiusItemsGridMenu,
                    HasShadow = false,
                    HeightRequest = AppScreen.FrameItemsGridMenu,
                    WidthRequest = AppScreen.FrameItemsGridMenu,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Content = icon
                });

                var text = new Label
                {
                    FontSize = 13,
                    HeightRequest = 39,
                    HorizontalTextAlignment = TextAlignment.Center,
                    MaxLines = 2,
                    TextColor = (Color)Application.Current.Resources["TextColor"]
                };
                text.SetBinding(Label.TextProperty, "MenuTexto");
                tile.Children.Add(text);
                return new DraggableViewCell { View = new ContentView { Padding = new Thickness(0), Content = tile } };
            }
        }

        /// <summary>
        /// A merchant with its first two benefits: the row of MainPage_HomeBeneficios.xaml.sg.cs.
        /// </summary>
        private sealed class CommerceItemTemplate
        {
            internal MainPage_HomeBeneficios root;

            internal object LoadDataTemplate()
            {
                return new dn { root = root }.LoadDataTemplate();
            }
        }
    }
}
