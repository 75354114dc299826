/*
 * Rg.Plugins popup page that, when tapped, closes itself and then clears the static
 * App.IsShowUpdatedLastVersion flag.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_ActualizarVersion : PopupPage
    {
        public PopUp_ActualizarVersion()
        {
            InitializeComponent();

        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            // Runs only after PopPopupAsync completes, so the flag stays set while the popup is
            // closing.
            App.IsShowUpdatedLastVersion = false;
        }
    }

}
