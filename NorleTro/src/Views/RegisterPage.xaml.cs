/*
 * Code-behind for a registration page. The constructor builds the XAML layout and recolors the
 * navigation bar of the app's main page. Each tap handler forwards a tap to one picker by giving
 * it focus. The class keeps four length validator behaviors as fields, two with maximum lengths
 * and two with minimum lengths.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        /// <summary>
        /// Two maximum-length limits (10 and 8) and two minimum-length limits (10 and 8) are stored
        /// as separate instances.
        /// </summary>
        private Behaviors.MaxLengthValidatorBehavior Max10 = new Behaviors.MaxLengthValidatorBehavior {
            MaxLength = 10,
        };
        
        private Behaviors.MaxLengthValidatorBehavior Max8 = new Behaviors.MaxLengthValidatorBehavior
        {
            MaxLength = 8,
        };
        
        private Behaviors.NumericCelularValidationBehavior Min10 = new Behaviors.NumericCelularValidationBehavior {
          MinLength = 10,
        };
        
        private Behaviors.NumericCelularValidationBehavior Min8 = new Behaviors.NumericCelularValidationBehavior {
          MinLength = 8,
        };
        
        public RegisterPage()
        {
            // Any exception is discarded. This includes an invalid cast when the main page is not
            // a NavigationPage and a missing PrimaryColor resource. The page then keeps default
            // bar colors, or ends up partly built if InitializeComponent failed.
            try
            {
                InitializeComponent();

                ((NavigationPage)App.Current.MainPage).BarBackgroundColor = (Color)App.Current.Resources["PrimaryColor"];
                ((NavigationPage)App.Current.MainPage).BarTextColor = Color.White;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Focusing the picker opens its selector. On every platform except iOS, it is unfocused
        /// right away. The handlers below repeat this pattern for their own pickers.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e) {
          PickerExtender.Focus();
          if (Device.RuntimePlatform != Device.iOS)
          {
            PickerExtender.Unfocus();
          }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ddClaseAfiliacion.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                ddClaseAfiliacion.Unfocus();
            }
        }

        private void TapGestureRecognizer_Tapped_Departamento(object sender, EventArgs e) {
            ddDepartamento.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                ddDepartamento.Unfocus();
            }
        }

        private void TapGestureRecognizer_Tapped_Pais(object sender, EventArgs e)
        {
            ddPais.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                ddPais.Unfocus();
            }
        }
        

        private void TapGestureRecognizer_Tapped_Ciudad(object sender, EventArgs e) {
            ddCiudad.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                ddCiudad.Unfocus();
            }
        }

        private void TapGestureRecognizer_Tapped_Agencia(object sender, EventArgs e) {
            ddAgencia.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                ddAgencia.Unfocus();
            }
        }
    }
}
