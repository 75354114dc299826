/*
 * Code-behind for an address-editing page: the constructor styles the app's navigation bar, and
 * three tap handlers each focus one picker from the XAML, then unfocus it except on iOS.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Prism.Mvvm;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditAddressPage : ContentPage
	{
		public EditAddressPage()
		{
			InitializeComponent();
            (Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
            (Xamarin.Forms.Application.Current.MainPage as Xamarin.Forms.NavigationPage).BarTextColor = Color.White;
            // Pages pushed from this one show a back button without text.
            NavigationPage.SetBackButtonTitle(this, "");

        }

        void TapGestureRecognizer_OnTappedAddresses(object sender, EventArgs e)
        {
            
            PickerExtenderAddresses.Focus();

            // Only on iOS does the picker keep focus after the tap.
            if (Device.RuntimePlatform != "iOS")
            {
                PickerExtenderAddresses.Unfocus();
            }

        }

        void TapGestureRecognizer_OnTappedCiudad(object sender, EventArgs e)
        {

            PickerExtenderCiudad.Focus();

            if (Device.RuntimePlatform != "iOS")
            {
                PickerExtenderCiudad.Unfocus();
            }

        }

        void TapGestureRecognizer_OnTappedTelefono(object sender, EventArgs e)
        {

            PickerExtenderTelefono.Focus();

            if (Device.RuntimePlatform != "iOS")
            {
                PickerExtenderTelefono.Unfocus();
            }

        }
    }
}
