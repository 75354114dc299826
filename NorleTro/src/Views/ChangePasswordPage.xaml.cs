/*
 * Builds a change-password screen in code with three password fields, a box listing the password
 * requirements and a submit button, all bound by name to a view model that Prism auto-wires. Each
 * field's frame comes from CreatePasswordFrame, which binds its masking, text, eye glyph and
 * toggle command to paths the caller passes in. Styles, colors and fonts come from the
 * application's resource dictionary, so those keys must exist before the page is built.
 */
using Prism.Mvvm;
using NorleTro.Renderers;
using Xamarin.Forms;

namespace NorleTro.Views {
    public partial class ChangePasswordPage : ContentPage {
        /// <summary>
        /// One grey shared by the requirements title and every requirement label, so they always
        /// match.
        /// </summary>
        private static readonly Color HintTextColor = new Color(0.3137255012989044, 0.32549020648002625, 0.3529411852359772, 1d);

        private void InitializeComponent() {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(ViewModelLocator.AutowireViewModelProperty, (bool?)true);
            NavigationPage.SetBackButtonTitle(this, "Atrás");
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetHasNavigationBar(this, true);

            var titleLabel = new Label {
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindStaticResource("LabelTitleEntry"),
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            NavigationPage.SetTitleView(this, titleLabel);

            if (Device.RuntimePlatform == Device.iOS) {
                Padding = new Thickness(0, 40, 0, 0);
            } else if (Device.RuntimePlatform == Device.Android) {
                Padding = new Thickness(0, 20, 0, 0);
            }

            var mainLayout = new StackLayout {
                Margin = new Thickness(20, 10, 20, 0),
                Padding = new Thickness(10, 10),
                Spacing = 25
            };
            mainLayout.Children.Add(CreatePasswordFrame("IsPW", "CurrentPassword", "Escribe tu contraseña actual", "IconoPass", "EnableDisablePw"));
            mainLayout.Children.Add(CreatePasswordFrame("IsPW1", "NewPassword", "Escribe tu contraseña nueva", "IconoPass1", "EnableDisablePw1"));
            mainLayout.Children.Add(CreatePasswordFrame("IsPW2", "NewPasswordConfirm", "Confirma tu contraseña nueva", "IconoPass2", "EnableDisablePw2"));

            var requirementsTitle = new Label {
                FontSize = 10,
                TextColor = HintTextColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindStaticResource("LabelTitleEntry"),
                Text = "Para que su contraseña sea segura debe tener como mínimo: "
            };
            var requirementsList = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 210, 0)
            };
            requirementsList.Children.Add(CreateRequirementLabel("8 carácteres"));
            requirementsList.Children.Add(CreateRequirementLabel("Una letra mayúscula"));
            requirementsList.Children.Add(CreateRequirementLabel("Un número"));
            requirementsList.Children.Add(CreateRequirementLabel("Un carácter especial "));
            var requirementsLayout = new StackLayout();
            requirementsLayout.Children.Add(requirementsTitle);
            requirementsLayout.Children.Add(requirementsList);
            var requirementsFrame = new Frame {
                CornerRadius = 15f,
                Margin = new Thickness(0, 45, 0, 0),
                BackgroundColor = new Color(0.9137254953384399, 0.9176470637321472, 0.9098039269447327, 1d),
                Content = requirementsLayout
            };
            mainLayout.Children.Add(requirementsFrame);

            var buttonLabel = new Label {
                FontSize = 15,
                Style = (Style)FindStaticResource("LabelTextButton"),
                Text = "Cambiar mi contraseña"
            };
            var buttonFrame = new Frame {
                Margin = new Thickness(0, 20, 0, 0),
                Style = (Style)FindStaticResource("FrameFill"),
                Content = buttonLabel
            };
            var changeTap = new TapGestureRecognizer { CommandParameter = "change" };
            changeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ChangePasswordCommand");
            buttonFrame.GestureRecognizers.Add(changeTap);
            var buttonLayout = new StackLayout {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 50)
            };
            buttonLayout.Children.Add(buttonFrame);
            mainLayout.Children.Add(buttonLayout);

            Content = new ScrollView { Content = mainLayout };
        }

        /// <summary>
        /// Binds masking, text, the toggle glyph and its tap command to the given paths, so each of
        /// the three fields drives its own set of view-model properties.
        /// </summary>
        private Frame CreatePasswordFrame(string isPasswordPath, string textPath, string placeholder, string iconPath, string toggleCommandPath) {
            var lockIcon = new Image {
                Margin = new Thickness(6, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = new FontImageSource {
                    FontFamily = IconFontFamily(),
                    Glyph = "\uE98F",
                    Size = 25,
                    Color = (Color)FindStaticResource("PrimaryColor")
                }
            };

            var entry = new BorderlessEntry {
                MaxLength = 20,
                Style = (Style)FindStaticResource("BorderlessEntry"),
                Placeholder = placeholder
            };
            entry.SetBinding(Entry.IsPasswordProperty, isPasswordPath);
            // TwoWay so that typed text flows back into the view model for the change command to
            // read.
            entry.SetBinding(Entry.TextProperty, textPath, BindingMode.TwoWay);

            var toggleSource = new FontImageSource {
                FontFamily = IconFontFamily(),
                Size = 25,
                Color = (Color)FindStaticResource("TextColor")
            };
            // The glyph is bound rather than fixed, so the view model can swap the icon when
            // masking is toggled.
            toggleSource.SetBinding(FontImageSource.GlyphProperty, iconPath);
            var toggleIcon = new Image {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = toggleSource
            };
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommandPath);
            toggleIcon.GestureRecognizers.Add(toggleTap);

            var layout = new StackLayout {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };
            layout.Children.Add(lockIcon);
            layout.Children.Add(entry);
            layout.Children.Add(toggleIcon);

            return new Frame {
                BorderColor = (Color)FindStaticResource("PrimaryColor"),
                Style = (Style)FindStaticResource("BorderEntry"),
                Margin = new Thickness(10, 0),
                Content = layout
            };
        }

        private static Label CreateRequirementLabel(string text) {
            return new Label {
                FontSize = 10,
                TextColor = HintTextColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = text,
                FontFamily = (string)FindStaticResource("AvenirLight")
            };
        }

        /// <summary>
        /// Android names the font file with a trailing '#', iOS uses the family name, and any other
        /// platform gets null.
        /// </summary>
        private static string IconFontFamily() {
            if (Device.RuntimePlatform == Device.iOS) {
                return "Cyrivikicon";
            }
            if (Device.RuntimePlatform == Device.Android) {
                return "Cyrivikicons.ttf#";
            }
            return null;
        }

        /// <summary>
        /// Indexes the dictionary directly, so a missing key throws instead of returning null.
        /// </summary>
        private static object FindStaticResource(string key) {
            return Application.Current.Resources[key];
        }
    }
}
