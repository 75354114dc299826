/*
 * Shows a completed-purchase popup whose XAML bindings read the redemption response passed to it,
 * and logs a checkout_progress analytics event at step 3 for the current account as it is built.
 * Both constructors do the same setup for the two response types, and a tap on the page's gesture
 * recognizer removes the popup from the popup stack.
 */
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_CompletePurchase : PopupPage
    {
        public event EventHandler popupcerrado;

        public PopUp_CompletePurchase(Models.Rest.ResponseRedencion iDPedido)
        {
            InitializeComponent();
            BindingContext = iDPedido;
            
            // App.CurrentAccount must already be set before construction, because its IDCuenta is
            // read here.
            Services.GasCall.Track_Event("checkout_progress", new Dictionary<string, string> {
              {"kParameterCheckoutStep", "3"},
              {"kParameterCheckoutOption", "Compra finalizada"},
              {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
            });
        }

         public PopUp_CompletePurchase(Models.Custom.ResponseRedencionPagoMixto iDPedido)
        {
            InitializeComponent();
            BindingContext = iDPedido;

            Services.GasCall.Track_Event("checkout_progress", new Dictionary<string, string> {
              {"kParameterCheckoutStep", "3"},
              {"kParameterCheckoutOption", "Compra finalizada"},
              {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
            });
        }
        public async void ClosePopUp()
        {
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Passing true animates the dismissal.
            await Navigation.PopPopupAsync(true);
        }

    }
}
