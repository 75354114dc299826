/*
 * Builds the cart page in code, stacking empty-cart, product list, mixed-payment,
 * empty-cart-button and continue sections whose visibility and commands bind to view-model
 * properties.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Media.Abstractions;
using NorleTro.Controls;
using Prism.Mvvm;

namespace NorleTro.Views
{
    public partial class ShoppingCartPage : ContentPage
    {
        private StackLayout SeccionCheckTYC;
        private CheckBox checkBoxMixPay;
        /// <summary>
        /// Casts an app-level resource to T; a resource of another type throws.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            Title = "Carrito de compras";
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = Resource<Color>("FondoListaProductos");

            var content = new StackLayout();

            // Empty cart
            var emptyCartImage = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "ShopBag",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var emptyCartLabel = new Label
            {
                Margin = new Thickness(0, 8, 0, 0),
                FontFamily = Resource<string>("AvenirLight"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "No has hecho pedidos aún"
            };

            var orderNowLabel = new Label
            {
                FontSize = 15,
                Style = Resource<Style>("LabelTextButton"),
                Text = "Pedir ya"
            };

            var orderNowTap = new TapGestureRecognizer();
            orderNowTap.SetBinding(TapGestureRecognizer.CommandProperty, "ContinueCatalog");

            var orderNowFrame = new Frame
            {
                Margin = new Thickness(65, 40, 65, 0),
                Style = Resource<Style>("FrameFill"),
                Content = orderNowLabel
            };
            orderNowFrame.GestureRecognizers.Add(orderNowTap);

            var emptyCartSection = new StackLayout
            {
                Margin = new Thickness(0, 190, 0, 0),
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            emptyCartSection.SetBinding(VisualElement.IsVisibleProperty, "IsEmpty");
            emptyCartSection.Children.Add(emptyCartImage);
            emptyCartSection.Children.Add(emptyCartLabel);
            emptyCartSection.Children.Add(orderNowFrame);

            var emptyCartContainer = new StackLayout
            {
                BackgroundColor = Color.Transparent
            };
            emptyCartContainer.Children.Add(emptyCartSection);
            content.Children.Add(emptyCartContainer);

            // Products
            var productsView = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Transparent,
                HeightRequest = 645,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    HorizontalItemSpacing = 20
                },
                ItemTemplate = CreateCartItemTemplate()
            };
            productsView.SetBinding(ItemsView.ItemsSourceProperty, "ProductList");
            content.Children.Add(productsView);

            // Mixed payment confirmation
            SeccionCheckTYC = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(20, 10, 0, 0)
            };
            SeccionCheckTYC.SetBinding(VisualElement.IsVisibleProperty, "ActivatedMixPayShow");

            checkBoxMixPay = new CheckBox
            {
                Margin = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center
            };
            checkBoxMixPay.CheckedChanged += checkBoxMixPay_CheckedChanged;
            checkBoxMixPay.SetBinding(CheckBox.IsCheckedProperty, "ConfirmCheckPayMix");

            var confirmLabel = new Label
            {
                FontSize = 14,
                Style = Resource<Style>("SmallBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Confirmar"
            };

            var confirmSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            confirmSection.Children.Add(checkBoxMixPay);
            confirmSection.Children.Add(confirmLabel);
            SeccionCheckTYC.Children.Add(confirmSection);

            var separator = new BoxView
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 1,
                Color = Resource<Color>("PrimaryColor")
            };
            SeccionCheckTYC.Children.Add(separator);

            var mixPayLabel = new Label
            {
                Text = "¿Te faltan algunos puntos? puedes pagar con puntos y dinero si lo deseas",
                TextColor = Resource<Color>("PrimaryColor"),
                FontSize = 16
            };

            var mixPaySection = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            mixPaySection.Children.Add(mixPayLabel);
            SeccionCheckTYC.Children.Add(mixPaySection);
            content.Children.Add(SeccionCheckTYC);

            // Empty cart button
            var emptyCartButtonLabel = new Label
            {
                Text = "Vaciar carrito"
            };

            var emptyCartIcon = new FontImageSource
            {
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Cyrivikicon"
                    : Device.RuntimePlatform == Device.Android ? "Cyrivikicons.ttf#"
                    : null,
                Glyph = "\uE938",
                Size = 15,
                Color = Resource<Color>("TextColor")
            };

            var emptyCartIconImage = new Image
            {
                Margin = new Thickness(8, 0, 5, 5),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Source = emptyCartIcon
            };
            Grid.SetColumn(emptyCartIconImage, 4);

            var emptyCartButtonContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            emptyCartButtonContent.Children.Add(emptyCartButtonLabel);
            emptyCartButtonContent.Children.Add(emptyCartIconImage);

            var emptyCartTap = new TapGestureRecognizer();
            emptyCartTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            emptyCartTap.Tapped += TapGestureRecognizer_TappedImage;

            var emptyCartButton = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 16,
                HeightRequest = 31,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 208,
                Content = emptyCartButtonContent
            };
            emptyCartButton.SetBinding(VisualElement.IsVisibleProperty, "IsFull");
            emptyCartButton.GestureRecognizers.Add(emptyCartTap);
            content.Children.Add(emptyCartButton);

            // Continue button
            var countLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            countLabel.SetBinding(Label.TextProperty, "CarritoConteo");

            var countFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#50F2F2F2"),
                CornerRadius = 6,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 24,
                Content = countLabel
            };

            var countSection = new StackLayout();
            countSection.Children.Add(countFrame);

            var buttonTextLabel = new Label
            {
                FontSize = 15,
                Style = Resource<Style>("LabelTextButton")
            };
            buttonTextLabel.SetBinding(Label.TextProperty, "ButtonText");

            var buttonTextSection = new StackLayout
            {
                Margin = new Thickness(45, 0, 45, 0)
            };
            buttonTextSection.Children.Add(buttonTextLabel);

            var totalLabel = new Label
            {
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            totalLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFull");
            totalLabel.SetBinding(Label.TextProperty, "TotalTexto");

            var totalSection = new StackLayout();
            totalSection.SetBinding(VisualElement.IsVisibleProperty, "VisibleButtonPoints");
            totalSection.Children.Add(totalLabel);

            var continueContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            continueContent.Children.Add(countSection);
            continueContent.Children.Add(buttonTextSection);
            continueContent.Children.Add(totalSection);

            var continueTap = new TapGestureRecognizer();
            continueTap.SetBinding(TapGestureRecognizer.CommandProperty, "ContinueCommand");

            var continueButton = new Frame
            {
                Margin = new Thickness(15, 5, 15, 10),
                Padding = new Thickness(0),
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = Resource<Style>("FrameFill"),
                VerticalOptions = LayoutOptions.EndAndExpand,
                Content = continueContent
            };
            continueButton.SetBinding(VisualElement.IsEnabledProperty, "IsValid");
            continueButton.SetBinding(VisualElement.IsVisibleProperty, "IsFull");
            continueButton.GestureRecognizers.Add(continueTap);

            var continueSection = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, -5),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            continueSection.Children.Add(continueButton);
            content.Children.Add(continueSection);

            Content = content;
        }
    }
}
