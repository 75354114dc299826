/*
 * Code-behind for a bills detail page: the parameterized constructor restyles the shared
 * navigation bar and passes navigation parameters to the view model, and tap handlers open two
 * pickers or forward a tap to the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Xamarin.Essentials;
using NorleTro.ViewModels;
using NorleTro.Renderers;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BillsDetailPage : ContentPage
	{
		public BillsDetailPage()
		{
			InitializeComponent();
		}

        public BillsDetailPage(INavigationParameters parameters)
        {
            // The casts below throw if MainPage is not a NavigationPage or BindingContext is
            // another type, so the view model must already be bound after InitializeComponent.
            InitializeComponent();
			((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
			((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
			NavigationPage.SetBackButtonTitle(this, "");
			((BillsDetailPageViewModel)BindingContext).GetParameterFromPageWithPushNotification(parameters);
		}

        private void TapGestureRecognizer_Tapped_Campana(object sender, EventArgs e)
        {
            PickerCampana.Focus();
            // Calling Focus opens the picker; on platforms other than iOS it is unfocused
            // immediately afterwards.
            if (Device.RuntimePlatform != Device.iOS)
            {
                PickerCampana.Unfocus();
            }
        }

        private void TapGestureRecognizer_Tapped_Compra(object sender, EventArgs e)
        {
            PickerCompra.Focus();
            if (Device.RuntimePlatform != Device.iOS)
            {
                PickerCompra.Unfocus();
            }
        }

        private void TapGestureRecognizer_Tapped_Agricultor(object sender, EventArgs e)
        {
			((BillsDetailPageViewModel)BindingContext).test2();
        }
    }
}
