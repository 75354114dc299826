/*
 * Builds the sign-up page in code, binding its controls by name to an autowired view model.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Prism.Mvvm;
using NorleTro.Controls;
using NorleTro.Renderers;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class StartRegisterPage : ContentPage
    {
        /// <summary>
        /// Each style key is looked up in the page resources first, then in the application
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "SvgImageSourceConverter", new SvgImageSourceConverter() }
            };

            object Resource(string key) =>
                Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

            string iconFontFamily = Device.RuntimePlatform == Device.iOS ? "fontello"
                : Device.RuntimePlatform == Device.Android ? "fontello.ttf#"
                : null;

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);

            // Header with the logo
            var header = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutBounds(header, new Rectangle(0, 0, 1, 0.25));
            AbsoluteLayout.SetLayoutFlags(header, AbsoluteLayoutFlags.SizeProportional);
            FlexLayout.SetBasis(header, new FlexBasis(0.25f, true));

            var logo = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("APPLogo.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = AppScreen.HeightLogoSabor
            };
            header.Children.Add(logo);

            var pickerExtender = new BorderlessPicker();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Header", header);
            if (header.StyleId == null)
                header.StyleId = "Header";
            nameScope.RegisterName("Logo", logo);
            if (logo.StyleId == null)
                logo.StyleId = "Logo";
            nameScope.RegisterName("PickerExtender", pickerExtender);
            if (pickerExtender.StyleId == null)
                pickerExtender.StyleId = "PickerExtender";

            Header = header;
            Logo = logo;
            PickerExtender = pickerExtender;

            // Form content
            var form = new StackLayout
            {
                Margin = new Thickness(0, 15, 0, 0),
                Padding = new Thickness(25, 10, 25, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var welcome = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 15),
                Spacing = 10
            };
            var welcomeTitle = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                Style = (Style)Resource("ColorLabelStyle"),
                Text = "¡Bienvenid@!"
            };
            welcome.Children.Add(welcomeTitle);
            var welcomeText = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = "Ingresa los siguientes datos para crear tu cuenta"
            };
            welcome.Children.Add(welcomeText);
            form.Children.Add(welcome);

            // Identification type
            var tipoLabel = new Label
            {
                Style = (Style)Resource("LabelTitleEntry"),
                TextColor = (Color)Resource("TextColor")
            };
            tipoLabel.SetBinding(Label.TextProperty, "LabelTipoIdentificacion");
            form.Children.Add(tipoLabel);

            var tipoFrame = new Frame
            {
                Margin = new Thickness(0, 5, 0, 8),
                Style = (Style)Resource("BorderEntry")
            };
            tipoFrame.SetBinding(Frame.BorderColorProperty, "ColorLabelTipo");
            tipoFrame.SetBinding(VisualElement.IsVisibleProperty, "VisibleTipoIdentificacion");

            var tipoLayout = new AbsoluteLayout();

            pickerExtender.SetBinding(Picker.TitleProperty, "PlaceHolderTipoIdentificacion");
            AbsoluteLayout.SetLayoutBounds(pickerExtender, new Rectangle(0, 0, 0.8, 36));
            AbsoluteLayout.SetLayoutFlags(pickerExtender, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            pickerExtender.FontFamily = (string)Resource("AvenirLight");
            pickerExtender.HorizontalOptions = LayoutOptions.FillAndExpand;
            pickerExtender.ItemDisplayBinding = new Binding("Nombre");
            pickerExtender.SetBinding(Picker.ItemsSourceProperty, "IdTypes");
            pickerExtender.SetBinding(Picker.SelectedItemProperty, "TipoIdentificacion");
            pickerExtender.Style = (Style)Resource("BorderlessEntry");
            pickerExtender.VerticalOptions = LayoutOptions.CenterAndExpand;
            tipoLayout.Children.Add(pickerExtender);

            var tipoSeparator = new BoxView { WidthRequest = 1 };
            AbsoluteLayout.SetLayoutBounds(tipoSeparator, new Rectangle(0.87, 0, 1, 36));
            AbsoluteLayout.SetLayoutFlags(tipoSeparator, AbsoluteLayoutFlags.XProportional);
            tipoSeparator.SetBinding(VisualElement.BackgroundColorProperty, "ColorLabelTipo");
            tipoLayout.Children.Add(tipoSeparator);

            var tipoArrow = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(tipoArrow, new Rectangle(1, 0, 0.12, 36));
            AbsoluteLayout.SetLayoutFlags(tipoArrow, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            var tipoArrowIcon = new FontImageSource
            {
                FontFamily = iconFontFamily,
                Glyph = "\uE879",
                Size = 20
            };
            tipoArrowIcon.SetBinding(FontImageSource.ColorProperty, "ColorLabelTipo");
            tipoArrow.Source = tipoArrowIcon;
            var tipoArrowTap = new TapGestureRecognizer();
            tipoArrowTap.Tapped += TapGestureRecognizer_Tapped;
            tipoArrow.GestureRecognizers.Add(tipoArrowTap);
            tipoLayout.Children.Add(tipoArrow);

            tipoFrame.Content = tipoLayout;
            form.Children.Add(tipoFrame);

            // Identification number
            var numeroLabel = new Label
            {
                Style = (Style)Resource("LabelTitleEntry"),
                TextColor = (Color)Resource("TextColor")
            };
            numeroLabel.SetBinding(Label.TextProperty, "LabelIdentificacion");
            form.Children.Add(numeroLabel);

            var numeroFrame = new Frame
            {
                Margin = new Thickness(0, 5, 0, 8),
                Style = (Style)Resource("BorderEntry")
            };
            numeroFrame.SetBinding(Frame.BorderColorProperty, "ColorLabelNumero");
            numeroFrame.SetBinding(VisualElement.IsVisibleProperty, "VisibleIdentificacion");

            var numeroLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };
            var numeroEntry = new BorderlessEntry
            {
                FontFamily = (string)Resource("AvenirLight"),
                Keyboard = Keyboard.Numeric,
                MaxLength = 15,
                Style = (Style)Resource("BorderlessEntry")
            };
            numeroEntry.SetBinding(Entry.PlaceholderProperty, "PlaceHolderIdentificacion");
            numeroEntry.SetBinding(Entry.TextProperty, "NumeroIdentificacion");
            numeroLayout.Children.Add(numeroEntry);
            numeroFrame.Content = numeroLayout;
            form.Children.Add(numeroFrame);

            // Invitation code
            var codigoLabel = new Label
            {
                Style = (Style)Resource("LabelTitleEntry"),
                TextColor = (Color)Resource("TextColor")
            };
            codigoLabel.SetBinding(VisualElement.IsVisibleProperty, "VisibleCodigoInvitacion");
            codigoLabel.SetBinding(Label.TextProperty, "LabelCodigoInvitacion");
            form.Children.Add(codigoLabel);

            var codigoFrame = new Frame
            {
                Margin = new Thickness(0, 5, 0, 8),
                Style = (Style)Resource("BorderEntry")
            };
            codigoFrame.SetBinding(Frame.BorderColorProperty, "ColorLabelCodigo");
            codigoFrame.SetBinding(VisualElement.IsVisibleProperty, "VisibleCodigoInvitacion");

            var codigoLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };
            var codigoEntry = new BorderlessEntry
            {
                FontFamily = (string)Resource("AvenirLight"),
                MaxLength = 15,
                Style = (Style)Resource("BorderlessEntry")
            };
            codigoEntry.SetBinding(Entry.PlaceholderProperty, "PlaceHolderCodigoInvitacion");
            codigoEntry.SetBinding(Entry.TextProperty, "CodigoExterno");
            codigoLayout.Children.Add(codigoEntry);
            codigoFrame.Content = codigoLayout;
            form.Children.Add(codigoFrame);

            var optionalLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 5),
                Style = (Style)Resource("LabelTitleEntry"),
                Text = "* Campos opcionales, puedes continuar el registro sin diligenciarlos",
                TextColor = (Color)Resource("TextColor")
            };
            optionalLabel.SetBinding(VisualElement.IsVisibleProperty, "IsOpenApp");
            form.Children.Add(optionalLabel);

            // Continue button
            var continueFrame = new Frame
            {
                Margin = new Thickness(0, 20, 0, 0),
                Style = (Style)Resource("FrameFill")
            };
            var continueTap = new TapGestureRecognizer();
            continueTap.SetBinding(TapGestureRecognizer.CommandProperty, "NextStepCommand");
            continueFrame.GestureRecognizers.Add(continueTap);
            continueFrame.Content = new Label
            {
                Style = (Style)Resource("LabelTextButton"),
                Text = "Continuar"
            };
            form.Children.Add(continueFrame);

            // Back button
            var backFrame = new Frame
            {
                Margin = new Thickness(0, 12, 0, 0),
                CornerRadius = 10,
                HeightRequest = 40,
                Style = (Style)Resource("FrameFill"),
                BackgroundColor = (Color)Resource("LoginButtonSwitch")
            };
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "BackScreenCommand");
            backFrame.GestureRecognizers.Add(backTap);
            backFrame.Content = new Label
            {
                FontSize = 15,
                Style = (Style)Resource("LabelTextButton"),
                Text = "Regresar"
            };
            form.Children.Add(backFrame);

            // Social sign-up
            var social = new StackLayout
            {
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center
            };
            social.Children.Add(new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Style = (Style)Resource("LabelStyle"),
                Text = "O regístrate con tus redes sociales",
                VerticalOptions = LayoutOptions.Center
            });

            var socialButtons = new StackLayout
            {
                Margin = new Thickness(0, 15, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var facebookFrame = new Frame
            {
                BackgroundColor = (Color)Resource("Facebook"),
                Style = (Style)Resource("ContainerFG")
            };
            var facebookTap = new TapGestureRecognizer();
            facebookTap.SetBinding(TapGestureRecognizer.CommandProperty, "LoginFacebookCommand");
            facebookFrame.GestureRecognizers.Add(facebookTap);
            facebookFrame.Content = new Image
            {
                Margin = new Thickness(3),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = new FontImageSource
                {
                    FontFamily = iconFontFamily,
                    Glyph = "\uE9AE",
                    Size = 20,
                    Color = (Color)Resource("TextColorFacebook")
                }
            };
            socialButtons.Children.Add(facebookFrame);

            var googleFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                Style = (Style)Resource("ContainerFG")
            };
            var googleTap = new TapGestureRecognizer();
            googleTap.SetBinding(TapGestureRecognizer.CommandProperty, "LoginGoogleCommand");
            googleFrame.GestureRecognizers.Add(googleTap);
            googleFrame.Content = new SvgCachedImage
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("IconButtonGoogle.svg"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20
            };
            socialButtons.Children.Add(googleFrame);

            social.Children.Add(socialButtons);
            form.Children.Add(social);

            // Link to login
            var loginOuter = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var loginRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loginRow.Children.Add(new Label
            {
                Style = (Style)Resource("LabelTitleEntry"),
                Text = "¿Ya tienes cuenta?",
                VerticalOptions = LayoutOptions.Center
            });
            var enterNow = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                Text = "Ingresa ahora",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center
            };
            var enterNowTap = new TapGestureRecognizer();
            enterNowTap.SetBinding(TapGestureRecognizer.CommandProperty, "EnterNowCommand");
            enterNow.GestureRecognizers.Add(enterNowTap);
            loginRow.Children.Add(enterNow);
            loginOuter.Children.Add(loginRow);
            form.Children.Add(loginOuter);

            // Version
            var version = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = 11,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)Resource("WaterMarkStyle"),
                VerticalOptions = LayoutOptions.End
            };
            version.SetBinding(Label.TextProperty, "Version");
            var versionTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            versionTap.SetBinding(TapGestureRecognizer.CommandProperty, "TappedLabelCommand");
            version.GestureRecognizers.Add(versionTap);
            form.Children.Add(version);

            form.Children.Add(new Label
            {
                BackgroundColor = Color.Transparent,
                Text = "n",
                TextColor = Color.White
            });

            var body = new Frame
            {
                Margin = new Thickness(0, 0, 0, -20),
                Padding = new Thickness(0),
                CornerRadius = 20,
                HasShadow = false,
                Content = new ScrollView { Content = form }
            };
            FlexLayout.SetBasis(body, new FlexBasis(0.75f, true));

            var root = new FlexLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = (Color)Resource("LoginBackgroundColor"),
                Direction = FlexDirection.Column,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(header);
            root.Children.Add(body);

            Content = root;
        }
    }
}
