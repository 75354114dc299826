/*
 * Confirms a mixed-payment order and sends the user off to pay it. On arrival the
 * ResponseRedencionPagoMixto passed under "Compra" is stored. Inicializar then builds the product
 * list, the amount text and an order sentence, and hides the loading popup that the constructor
 * showed. IrAPagar opens the external payment page in the browser with the order's identifiers,
 * and GotoHome returns to ExpensesPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Settings;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Helpers;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Essentials;

namespace NorleTro.ViewModels
{
    public class SucessFulMixPayPageViewModel : BindableBase, INavigationAware
    {
        #region Define
        private readonly IDialogService _PopUpService;
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;

        public DelegateCommand IrAPagarCommand { get; set; }

        #endregion

        #region Variables
        private string _listaProductosCantidad;
        public string ListaProductosCantidad
        {
            get { return _listaProductosCantidad; }
            set { SetProperty(ref _listaProductosCantidad, value); }
        }

        private string _textoProducto;
        public string TextoProducto
        {
            get { return _textoProducto; }
            set { SetProperty(ref _textoProducto, value); }
        }

        private string _montoPago;
        public string MontoPago
        {
            get { return _montoPago; }
            set { SetProperty(ref _montoPago, value); }
        }

        /// <summary>
        /// Set only by OnNavigatedTo; Inicializar and IrAPagar read it without a null check, so it
        /// must be set before either runs.
        /// </summary>
        public ResponseRedencionPagoMixto ResponsePedido { get; set; }

        #endregion

        public SucessFulMixPayPageViewModel(
            INavigationService navigationService, 
            IPageDialogService dialogService,
            IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            IrAPagarCommand = new DelegateCommand(IrAPagar);
            // The popup shown here is hidden at the end of Inicializar, which runs only when
            // navigation parameters arrive.
            App.Instance.ShowPopupLoading(false);
        }

        private void Inicializar()
        {
            #region PaarrafoIngresoExitoso

            // Reset before the loop so that a second navigation does not append to the previous
            // list.
            ListaProductosCantidad = "";

            foreach (CatalogAwards premio in ResponsePedido.lstPremios)
            {
                // Each prize adds two lines: its name, then its quantity.
                ListaProductosCantidad += premio.Nombre + " \n";
                ListaProductosCantidad += string.Format("Cantidad: {0} \n", premio.Cantidad);
            }
            // The cast truncates toward zero, so 1234.56 becomes 1234. With a DecimalesPuntos of 2
            // the format "N2" then gives "1,234.00" in an en-US culture, followed by a space and
            // the currency value.
            int Monto = (int)ResponsePedido.PagoMixto.datos.amount;
            MontoPago = Monto.ToString("N" + App.CurrentConfigPayment.DecimalesPuntos.ToString()) + " " + ResponsePedido.PagoMixto.datos.currency;
            TextoProducto = String.Format("Se ha registrado el pedido número {0}, el cual se encuentra en estado {1}.", ResponsePedido.IDPedido, ResponsePedido.Estado);      
            #endregion
            App.Instance.HidePopup();
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Empty parameters leave ResponsePedido and the bound text as they were.
            if (parameters.Count() > 0)
            {
                ResponsePedido = (ResponseRedencionPagoMixto)parameters["Compra"];
                Inicializar();
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void IrAPagar()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string> { { "ParameterTarget", "confirmacion_pedido_mixto" }, { "ParameterLocation", "baja" }, { "ParameterType", "btn" }, { "ParameterText", "ir_pagar" }, { "kParameterItemID", ResponsePedido.IDPedido.ToString() }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
            // Builds the payment URL from the redirect address plus the idPedido, signature and
            // referenceCode query parameters, then opens it with the Xamarin.Essentials Browser.
            await Browser.OpenAsync(string.Format(
                "{0}?idPedido={1}&signature={2}&referenceCode={3}",
                ResponsePedido.PagoMixto.datos.redirecionAppUrl,
                ResponsePedido.IDPedido,
                ResponsePedido.PagoMixto.datos.signature,
                ResponsePedido.PagoMixto.datos.referenceCode
            ));
        }

        /// <summary>
        /// Clears the welcome-kit flag and navigates to ExpensesPage. No command in this class runs
        /// it, and it logs no analytics event.
        /// </summary>
        public async void GotoHome()
        {
            App.CurrentProgram.MostrarWelcomeKit = false;
            await _navigationService.NavigateAsync(nameof(ExpensesPage));
        }
    }
}
