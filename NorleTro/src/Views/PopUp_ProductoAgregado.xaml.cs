/*
 * Popup page built from compiled XAML that closes itself when its tap gesture handler runs.
 */
using System;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.Controls;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_ProductoAgregado : PopupPage
	{
		public PopUp_ProductoAgregado()
		{
			InitializeComponent ();
		}

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Awaits removal of the topmost popup from the Rg.Plugins.Popup navigation stack.
            await Navigation.PopPopupAsync();
        }
    }
}
