/*
 * Builds the bill detail page in code from two alternatives: a scroll view with scan date, status,
 * points and uploaded photo, and a list of status causes whose header and footer repeat those
 * details. View-model properties decide which one is visible. Bindings resolve against the view
 * model wired by the Prism locator.
 */
namespace NorleTro.Views {
    using FFImageLoading.Forms;
    using Prism.Mvvm;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;


    public partial class DetailBillsPage : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// The list is registered in the page's name scope, reusing an existing scope, so that it
        /// can be found by its name.
        /// </summary>
        private void InitializeComponent() {
            Color separatorColor = Color.FromHex("#D8D8D8");

            ListViewEstado = new ListView();
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ListViewEstado", ListViewEstado);
            if (ListViewEstado.StyleId == null) { ListViewEstado.StyleId = "ListViewEstado"; }

            SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(ViewModelLocator.AutowireViewModelProperty, (bool?)true);
            Title = "Detalle de factura";

            // Receipt details shown when there are no rejection causes
            var scrollContent = new StackLayout();

            scrollContent.Children.Add(new Label {
                Text = "Fecha de escaneo",
                Style = (Style)StaticResource("LabelBold"),
                FontSize = 19
            });

            var scanDateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            scanDateRow.Children.Add(new Frame {
                Padding = new Thickness(3),
                HasShadow = false,
                Content = CreateIcon("\uE96E", 25)
            });
            var scanDateLabel = new Label {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)StaticResource("LabelNoBold")
            };
            scanDateLabel.SetBinding(Label.TextProperty, "BillDetail.FechaRegistro");
            scanDateRow.Children.Add(scanDateLabel);
            scrollContent.Children.Add(scanDateRow);

            scrollContent.Children.Add(new BoxView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                Color = separatorColor
            });

            scrollContent.Children.Add(new Label {
                Text = "Estado:",
                Style = (Style)StaticResource("LabelBold"),
                FontSize = 19
            });

            var statusRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            statusRow.Children.Add(CreateIcon("\uE98E", 25));
            var statusLabel = new Label {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)StaticResource("LabelNoBold")
            };
            statusLabel.SetBinding(Label.TextProperty, "BillDetail.DescripcionEstado");
            statusRow.Children.Add(statusLabel);
            scrollContent.Children.Add(statusRow);

            scrollContent.Children.Add(new BoxView {
                HeightRequest = 1,
                BackgroundColor = separatorColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var pointsTitle = new Label {
                Style = (Style)StaticResource("LabelBold"),
                FontSize = 19
            };
            pointsTitle.SetBinding(Label.TextProperty, "GanadosTipoPunto");
            scrollContent.Children.Add(pointsTitle);

            var pointsRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            pointsRow.Children.Add(CreateIcon("\uE993", 25));
            var pointsLabel = new Label {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)StaticResource("LabelNoBold")
            };
            pointsLabel.SetBinding(Label.TextProperty, new Binding("BillDetail.PuntosFactura", stringFormat: "{0:N0}"));
            pointsRow.Children.Add(pointsLabel);
            scrollContent.Children.Add(pointsRow);

            scrollContent.Children.Add(new BoxView {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            scrollContent.Children.Add(new Label {
                Text = "Foto cargada",
                Style = (Style)StaticResource("LabelBold"),
                FontSize = 19
            });

            scrollContent.Children.Add(new Frame {
                HasShadow = false,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 15,
                IsClippedToBounds = true,
                Content = CreatePhoto("ImageFromUrl")
            });

            var scrollView = new ScrollView { Content = scrollContent };
            scrollView.SetBinding(VisualElement.IsVisibleProperty, "TieneCausal");

            var mainLayout = new StackLayout { Margin = new Thickness(15, 10, 10, 0) };
            mainLayout.Children.Add(scrollView);

            // Rejection causes list with the receipt details as header and footer
            ListViewEstado.SetBinding(VisualElement.HeightRequestProperty, "HeightListEstado");
            ListViewEstado.SetBinding(VisualElement.IsVisibleProperty, "VisibleCausal");
            ListViewEstado.ItemSelected += ListView_OnItemSelected;
            ListViewEstado.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "BillDetail.CausalesEstado");
            ListViewEstado.SeparatorVisibility = SeparatorVisibility.None;

            var header = new StackLayout();
            header.Children.Add(new Label { Text = "Fecha de escaneo" });

            var headerDateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            headerDateRow.Children.Add(new Frame {
                Padding = new Thickness(4),
                HasShadow = false,
                Content = CreateIcon("\uE96E", 25)
            });
            var headerDateLabel = new Label {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                Style = (Style)StaticResource("LabelBold")
            };
            headerDateLabel.SetBinding(Label.TextProperty, "BillDetail.FechaRegistro");
            headerDateRow.Children.Add(headerDateLabel);
            header.Children.Add(headerDateRow);

            header.Children.Add(new BoxView {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = separatorColor
            });

            header.Children.Add(new Label { Text = "Estado:" });

            var headerStatusLabel = new Label {
                FontSize = 14,
                Style = (Style)StaticResource("LabelBold")
            };
            headerStatusLabel.SetBinding(Label.TextProperty, "BillDetail.DescripcionEstado");
            header.Children.Add(headerStatusLabel);

            ListViewEstado.Header = header;

            var itemTemplateLoader = new DetailBillsPage.cn();
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            var outerFrame = new Frame();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, ListViewEstado, mainLayout, outerFrame, this };
            itemTemplateLoader.root = this;
            ListViewEstado.ItemTemplate = itemTemplate;

            var footer = new StackLayout();
            footer.Children.Add(new BoxView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Color = separatorColor,
                HeightRequest = 1
            });

            var footerPointsTitle = new Label();
            footerPointsTitle.SetBinding(Label.TextProperty, "GanadosTipoPunto");
            footer.Children.Add(footerPointsTitle);

            var footerPointsRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            footerPointsRow.Children.Add(CreateIcon("\uE993", 30));
            var footerPointsLabel = new Label {
                FontSize = 14,
                Style = (Style)StaticResource("LabelBold")
            };
            footerPointsLabel.SetBinding(Label.TextProperty, new Binding("BillDetail.PuntosFactura", stringFormat: "{0:N0}"));
            footerPointsRow.Children.Add(footerPointsLabel);
            footer.Children.Add(footerPointsRow);

            footer.Children.Add(new Frame {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                CornerRadius = 15,
                Content = CreatePhoto("ImageFromUrl2")
            });

            ListViewEstado.Footer = footer;

            mainLayout.Children.Add(ListViewEstado);

            outerFrame.Margin = new Thickness(0, 20, 0, 0);
            outerFrame.CornerRadius = 15;
            outerFrame.HasShadow = false;
            outerFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            outerFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            outerFrame.Content = mainLayout;

            Content = outerFrame;
        }

        private static object StaticResource(string key) {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns null on any platform other than iOS and Android.
        /// </summary>
        private static string IconFontFamily() {
            switch (Device.RuntimePlatform) {
                case Device.iOS:
                    return "Cyrivikicon";
                case Device.Android:
                    return "Cyrivikicons.ttf#";
                default:
                    return null;
            }
        }

        private static Image CreateIcon(string glyph, double size) {
            return new Image {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = new FontImageSource {
                    FontFamily = IconFontFamily(),
                    Glyph = glyph,
                    Size = size,
                    Color = (Color)StaticResource("TextColor")
                }
            };
        }

        /// <summary>
        /// Both photos bind the same image URL and tap command, and differ only in their style key.
        /// </summary>
        private static CachedImage CreatePhoto(string styleKey) {
            var photo = new CachedImage {
                Margin = new Thickness(0.1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)StaticResource(styleKey),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            photo.SetBinding(CachedImage.SourceProperty, "BillDetail.URLImagen");
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "OnClickImage");
            photo.GestureRecognizers.Add(tap);
            return photo;
        }
    }
}
