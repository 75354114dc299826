/*
 * Builds the missions page in code as a list whose header holds point totals, a banner, a
 * mission-count strip and two sort toggles, all bound to view-model properties.
 */
using System.Linq;
using Prism.Mvvm;
using Sharpnado.Presentation.Forms.RenderedViews;
using NorleTro.Controls;
using NorleTro.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class MissionsPage : ContentPage
    {
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "StringCase", new ToLowerUperValueConverter() }
            };
            SetBinding(TitleProperty, new Binding("Title"));
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);

            string iconFontFamily = Device.RuntimePlatform == Device.iOS
                ? "Cyrivikicon"
                : Device.RuntimePlatform == Device.Android ? "Cyrivikicons.ttf#" : null;

            // Points earned from missions
            var missionPointsLabel = new Label
            {
                Style = GetStaticResource<Style>("LabelBold"),
                TextColor = GetStaticResource<Color>("TextColorWhite"),
                VerticalTextAlignment = TextAlignment.Center
            };
            missionPointsLabel.SetBinding(Label.TextProperty, "TotalPuntosPorMisiones");

            var missionsLabel = new Label
            {
                FontSize = 14,
                TextColor = GetStaticResource<Color>("TextColorWhite")
            };
            missionsLabel.SetBinding(Label.TextProperty, "Misiones");

            var missionPointsFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = GetStaticResource<Color>("PrimaryColor"),
                CornerRadius = 10,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Content = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    Orientation = StackOrientation.Vertical,
                    Children = { missionPointsLabel, missionsLabel }
                }
            };

            // Total points
            var totalTextLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = GetStaticResource<Color>("TextColorGray79")
            };
            totalTextLabel.SetBinding(Label.TextProperty, "TotalTxt");

            var totalPointsLabel = new Label
            {
                FontSize = 24,
                TextColor = GetStaticResource<Color>("TextColorGray79"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(totalPointsLabel, 0);
            Grid.SetColumn(totalPointsLabel, 1);
            totalPointsLabel.SetBinding(Label.TextProperty, "TotalPuntosTotal");

            var totalLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { totalTextLabel, totalPointsLabel }
            };

            var pointsLayout = new StackLayout
            {
                Margin = new Thickness(0, 20),
                Orientation = StackOrientation.Horizontal,
                Children = { missionPointsFrame, totalLayout }
            };

            // Banner
            var bannerBackground = new Frame
            {
                BackgroundColor = GetStaticResource<Color>("PrimaryColor"),
                CornerRadius = 25,
                HasShadow = false,
                IsClippedToBounds = false
            };
            AbsoluteLayout.SetLayoutBounds(bannerBackground, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(bannerBackground, AbsoluteLayoutFlags.All);

            var bannerLabel = new Label
            {
                FontSize = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = GetStaticResource<Style>("LabelTextTarjeta")
            };
            AbsoluteLayout.SetLayoutBounds(bannerLabel, new Rectangle(0.1, 1, 0.55, 1));
            AbsoluteLayout.SetLayoutFlags(bannerLabel, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
            bannerLabel.SetBinding(Label.TextProperty, new Binding(
                "Title",
                converter: GetStaticResource<IValueConverter>("StringCase"),
                converterParameter: "L",
                stringFormat: "Completa las  {0} y gana  PREMIOS!"));

            var bannerImage = new svgHelper
            {
                Margin = new Thickness(10, -10, 31, 0),
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            bannerImage.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            bannerImage.SetValue(Frame.CornerRadiusProperty, 0f);
            bannerImage.SetValue(Frame.HasShadowProperty, false);
            bannerImage.SetValue(svgHelper.ResourceIdProperty, "NorleTro.Images.SVGMisiones.svg");
            AbsoluteLayout.SetLayoutBounds(bannerImage, new Rectangle(1, -15, 0.4, 108));
            AbsoluteLayout.SetLayoutFlags(bannerImage, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

            var bannerLayout = new AbsoluteLayout
            {
                HeightRequest = 110,
                Children = { bannerBackground, bannerLabel, bannerImage }
            };

            // Mission counts
            var missionCountList = new HorizontalListView
            {
                Margin = new Thickness(8, 7, 8, 7),
                CollectionPadding = new Thickness(8, 3, 10, 3),
                ItemHeight = 50,
                ItemSpacing = 5,
                ItemWidth = 73,
                ListLayout = HorizontalListViewLayout.Linear,
                SnapStyle = SnapStyle.Start,
                HeightRequest = 60,
                ItemTemplate = new DataTemplate(new dw { root = this }.LoadDataTemplate)
            };
            missionCountList.SetBinding(HorizontalListView.ItemsSourceProperty, "DataConteoMisiones");

            var missionCountFrame = new Frame
            {
                Margin = new Thickness(25, -30, 25, 0),
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                BorderColor = Color.FromHex("#D8D8D8"),
                CornerRadius = 15,
                HasShadow = false,
                HeightRequest = 70,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = missionCountList
            };

            // Sort by most recent
            var mostRecentTap = new TapGestureRecognizer();
            mostRecentTap.SetBinding(TapGestureRecognizer.CommandProperty, "TapGestureRecognizerOrderMasReciente");

            var mostRecentIcon = new FontImageSource
            {
                FontFamily = iconFontFamily,
                Glyph = "\uE9A7",
                Size = 32
            };
            mostRecentIcon.SetBinding(FontImageSource.ColorProperty, "ColorMasReciente");

            var mostRecentIndicator = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = GetStaticResource<Color>("PrimaryColor"),
                CornerRadius = 2,
                HasShadow = false,
                HeightRequest = 4
            };
            mostRecentIndicator.SetBinding(VisualElement.IsVisibleProperty, "VisibleFramerOrderMasReciente");

            var mostRecentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                FontSize = 15,
                                Text = "Más reciente",
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            },
                            new Image
                            {
                                Margin = new Thickness(10, 0, 0, 0),
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Source = mostRecentIcon
                            }
                        }
                    },
                    mostRecentIndicator
                }
            };
            mostRecentLayout.GestureRecognizers.Add(mostRecentTap);

            // Sort by least recent
            var leastRecentTap = new TapGestureRecognizer();
            leastRecentTap.SetBinding(TapGestureRecognizer.CommandProperty, "TapGestureRecognizerOrderMenosReciente");

            var leastRecentIcon = new FontImageSource
            {
                FontFamily = iconFontFamily,
                Glyph = "\uE99A",
                Size = 32
            };
            leastRecentIcon.SetBinding(FontImageSource.ColorProperty, "ColorMenosReciente");

            var leastRecentIndicator = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = GetStaticResource<Color>("PrimaryColor"),
                CornerRadius = 2,
                HasShadow = false,
                HeightRequest = 4
            };
            leastRecentIndicator.SetBinding(VisualElement.IsVisibleProperty, "VisibleFramerOrderMenosReciente");

            var leastRecentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label
                            {
                                FontSize = 15,
                                Text = "Menos reciente",
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            },
                            new Image
                            {
                                Margin = new Thickness(10, 0, 0, 0),
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Source = leastRecentIcon
                            }
                        }
                    },
                    leastRecentIndicator
                }
            };
            leastRecentLayout.GestureRecognizers.Add(leastRecentTap);

            var sortLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children = { mostRecentLayout, leastRecentLayout }
            };

            var header = new StackLayout
            {
                Children = { pointsLayout, bannerLayout, missionCountFrame, sortLayout }
            };

            ListViewEstado = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                Header = header,
                ItemTemplate = new DataTemplate(new dx { root = this }.LoadDataTemplate)
            };
            ListViewEstado.ItemSelected += Mision_ItemSelected;
            ListViewEstado.SetBinding(ListView.ItemsSourceProperty, "MissionList");
            ListViewEstado.SetBinding(ListView.SelectedItemProperty, "LastTappedItem");

            Content = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                Children = { ListViewEstado }
            };
        }

        private T GetStaticResource<T>(string key)
        {
            // Page resources hold only the converter, so styles and colors fall through to
            // application resources.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
