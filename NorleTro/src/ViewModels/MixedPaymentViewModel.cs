/*
 * Splits the cart total between points and money for a mixed payment, then submits the redemption.
 * The constructor shows a loading popup and starts ValorCarrito without awaiting it. ValorCarrito
 * fetches per-item tax data into ResponsePremios, sets the bounds for points, and runs
 * CalculoConPuntos at the minimum. CalculoConPuntos clamps a points amount and derives the money
 * side, first through DineroBase (item base plus tax) and then TotalDinero (payment commission
 * plus its tax). Continuar checks the minimum money payment and posts the redemption; on success
 * it tracks the purchase, empties the cart and opens the success page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class MixedPaymentViewModel : ViewModelBase
    {
        #region parameters

        /// <summary>
        /// Shows the PopUp_MensajeGenerico dialog used for every error and validation message in
        /// this class.
        /// </summary>
        private readonly IDialogService _PopUpService;

        private readonly IPageDialogService _dialogService;

        private readonly INavigationService _navigationService;

        /// <summary>
        /// Set only after a successful response in the address-enabled branch of Continuar; while
        /// it is true, Continuar skips sending.
        /// </summary>
        private bool _procesando;

        private string _puntos;

        public DelegateCommand ContinuarCommand { get; set; }

        public string Puntos
        {
            get => _puntos;
            set => SetProperty(ref _puntos, value);
        }

        private string _textPuntos;

        public string TextPuntos
        {
            get => _textPuntos;
            set => SetProperty(ref _textPuntos, value);
        }

        private string _listaCompra;

        public string ListaCompra
        {
            get => _listaCompra;
            set => SetProperty(ref _listaCompra, value);
        }

        private string _totalCarrito;

        public string TotalCarrito
        {
            get => _totalCarrito;
            set => SetProperty(ref _totalCarrito, value);
        }

        private string _texto1PagoMixto;

        public string Texto1PagoMixto
        {
            get => _texto1PagoMixto;
            set => SetProperty(ref _texto1PagoMixto, value);
        }

        private string _texto2PagoMixto;

        public string Texto2PagoMixto
        {
            get => _texto2PagoMixto;
            set => SetProperty(ref _texto2PagoMixto, value);
        }

        /// <summary>
        /// Lower bound for points: the cart total times the configured points percentage, set by
        /// ValorCarrito.
        /// </summary>
        private double _valorMinimoPagoPuntos;

        public double ValorMinimoPagoPuntos
        {
            get => _valorMinimoPagoPuntos;
            set => SetProperty(ref _valorMinimoPagoPuntos, value);
        }

        /// <summary>
        /// Upper bound for points: the cart total in points. Paying this much brings the money part
        /// to zero.
        /// </summary>
        private double _valorMaximoPagoPuntos;

        public double ValorMaximoPagoPuntos
        {
            get => _valorMaximoPagoPuntos;
            set => SetProperty(ref _valorMaximoPagoPuntos, value);
        }

        private double _pagoEnPuntos;

        public double PagoEnPuntos
        {
            get => _pagoEnPuntos;
            set => SetProperty(ref _pagoEnPuntos, value);
        }

        private string _pagoPuntosLabel;

        public string PagoPuntosLabel
        {
            get => _pagoPuntosLabel;
            set => SetProperty(ref _pagoPuntosLabel, value);
        }

        /// <summary>
        /// Share of the cart total paid in points, from 0 to 1, rounded to 8 decimals by
        /// CalculoConPuntos.
        /// </summary>
        private double _porcentajeEnPuntos;

        public double PorcentajeEnPuntos
        {
            get => _porcentajeEnPuntos;
            set => SetProperty(ref _porcentajeEnPuntos, value);
        }

        /// <summary>
        /// Money owed for the items before the payment-method commission, summed by DineroBase over
        /// ResponsePremios.
        /// </summary>
        private double _pagoBaseDinero;

        public double PagoBaseDinero
        {
            get => _pagoBaseDinero;
            set => SetProperty(ref _pagoBaseDinero, value);
        }

        /// <summary>
        /// PagoBaseDinero plus the commission and its tax, from TotalDinero. Continuar checks it
        /// against ValorPagoMinimo and sends it truncated to int.
        /// </summary>
        private double _pagoenDinero;

        public double PagoenDinero
        {
            get => _pagoenDinero;
            set => SetProperty(ref _pagoenDinero, value);
        }

        private string _pagoDineroLabel;

        public string PagoDineroLabel
        {
            get => _pagoDineroLabel;
            set => SetProperty(ref _pagoDineroLabel, value);
        }

        public EditUpdateDataUser editUpdateDataUser { get; set; }

        /// <summary>
        /// Filled from the "CodeValidation" navigation parameter; sent as an empty string while
        /// null.
        /// </summary>
        public string CodigoDeAutorizacion { get; set; }

        /// <summary>
        /// Per-item tax data from ImpuestosPremios; DineroBase overwrites its values on every
        /// calculation. Its setter raises no change notification.
        /// </summary>
        private List<DataImpuesto> _responsePremios;

        public List<DataImpuesto> ResponsePremios
        {

            get => _responsePremios;
            set => _responsePremios = value;
        }

        private string _tipoPunto;

        public string TipoPunto
        {
            get => _tipoPunto;
            set => SetProperty(ref _tipoPunto, value);
        }
        #endregion parameters 

        #region constructor 

        public MixedPaymentViewModel(INavigationService navigationService, IPageDialogService dialogService,
        IDialogService PopUpService)
        {
            try
            {
                _PopUpService = PopUpService;
                _navigationService = navigationService;
                _dialogService = dialogService;
                // ValorCarrito hides this popup when its request finishes or fails.
                App.Instance.ShowPopupLoading();

                ContinuarCommand = new DelegateCommand(Continuar);
                TipoPunto = App.TipoPunto;
                // This call is not awaited, so the constructor goes on at once. The labels below
                // are set while the tax request may still be running and the points bounds may
                // still be unset.
                ValorCarrito();
                TextPuntos = "Tus " + App.CurrentAccount.TipoPunto;
                // The balance is truncated to an integer and then formatted with "N" plus
                // DecimalesPuntos; for example, with 2 decimals 1234 shows as 1,234.00 under an
                // en-US culture.
                Puntos = ((int) App.CurrentAccount.SaldoPuntos).ToString("N" + App.CurrentConfigPayment.DecimalesPuntos);
                TotalCarrito = "Total: " + App.Cart.Total().ToString("N" + App.CurrentConfigPayment.DecimalesPuntos) +
                               " " + App.TipoPunto;
                Texto1PagoMixto = "Si deseas puedes pagar con " + App.CurrentAccount.TipoPunto + " y dinero";
                ListaCompra = string.Empty;
                foreach (var item in App.Cart.Items)
                {
                    ListaCompra += item.SelectedProduct.NombreCorto + System.Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                // On a failure here the loading popup is closed, the message is shown, and the
                // page goes back without waiting for the dialog.
                App.Instance.HidePopup();

                var p = new DialogParameters();
                p.Add("Message", ex.Message);
                p.Add("Button", "Cerrar");
                p.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", p);

                navigationService.GoBackAsync();
            }
        }

        #endregion constructor 

        #region Methods

        /// <summary>
        /// Clamps the points amount and then fills every points and money property from it. In the
        /// clamped-at-total case it returns 100. Otherwise it returns the given porcentaje, or,
        /// when that is 0, the position of the points share between the configured minimum share
        /// and 1.
        /// </summary>
        public double CalculoConPuntos(double valorEntry, double porcentaje = 0)
        {
            var PagoDinero = 0f;
            // Points at or above the cart total cover everything, so the money part is zero and
            // the method returns early.
            if (valorEntry >= ValorMaximoPagoPuntos)
            {
                valorEntry = ValorMaximoPagoPuntos;
                PagoBaseDinero = 0;
                PagoenDinero = 0;
                PagoDineroLabel = PagoenDinero.ToString("N" + App.CurrentConfigPayment.DecimalesPuntos);
                PagoEnPuntos = Math.Round(valorEntry, App.CurrentConfigPayment.DecimalesPuntos);
                PagoPuntosLabel = PagoEnPuntos.ToString("N" + App.CurrentConfigPayment.DecimalesPuntos);
                return 100;
            }

            // The amount is first capped at the rounded balance.
            if (valorEntry > RedondearSaldo(App.CurrentAccount.SaldoPuntos))
            {
                valorEntry = RedondearSaldo(App.CurrentAccount.SaldoPuntos);
            }

            // The amount is then raised to at least the rounded minimum plus 10. Because this step
            // comes after the balance cap, the minimum wins when the balance is lower. Example:
            // with a minimum of 300 and 0 decimals, an entry of 250 becomes 310.
            if (valorEntry <= Math.Round(RedondearSaldo(ValorMinimoPagoPuntos) + 10,
                App.CurrentConfigPayment.DecimalesPuntos))
            {
                valorEntry =
                    Math.Round(RedondearSaldo(ValorMinimoPagoPuntos) + 10, App.CurrentConfigPayment.DecimalesPuntos);
            }

            valorEntry = Math.Round(valorEntry, App.CurrentConfigPayment.DecimalesPuntos);
            // Example: a total of 1000 and an entry of 310 give a points share of 0.31, so 0.69 of
            // each item is paid in money.
            PorcentajeEnPuntos = Math.Round(valorEntry / ValorMaximoPagoPuntos, 8);
            PagoDinero = (float) (Math.Round(1.0 - PorcentajeEnPuntos, 8));
            PagoBaseDinero = DineroBase(PagoDinero);
            PagoenDinero = TotalDinero(PagoBaseDinero);
            PagoDineroLabel = PagoenDinero.ToString("N" + App.CurrentConfigPayment.DecimalesPuntos);
            PagoEnPuntos = Math.Round(valorEntry, App.CurrentConfigPayment.DecimalesPuntos);
            PagoPuntosLabel = PagoEnPuntos.ToString("N" + App.CurrentConfigPayment.DecimalesPuntos);
            // Example: a share of 0.31 with a configured share of 0.3 gives (0.31 - 0.3) / 0.7 ≈
            // 0.0143. The result is 0 at the minimum and 1 when points pay everything.
            if (porcentaje == 0)
                porcentaje = (PorcentajeEnPuntos - App.CurrentConfigPayment.PorcentajePagoEnPuntos) /
                             (1 - App.CurrentConfigPayment.PorcentajePagoEnPuntos);
            return porcentaje;
        }

        /// <summary>
        /// Adds the payment-method commission and the tax on that commission to a money base.
        /// Example: a base of 10000, a rate of 0.03 and a fixed fee of 500 give a commission of
        /// 800. A minimum commission of 1000 raises it to 1000, and a tax rate of 0.19 adds 190,
        /// for a total of 11190.
        /// </summary>
        public double TotalDinero(double dinerobase)
        {
            var PagoBase = Math.Round(
                dinerobase * App.CurrentConfigPayment.TasaComisionMedioPago +
                App.CurrentConfigPayment.ValorFijoComisionMedioPago,
                App.CurrentConfigPayment.DecimalesPuntos);
            // The commission never falls below the configured minimum, even when the base is zero.
            if (PagoBase < App.CurrentConfigPayment.ValorMinimoComisionMedioPago)
                PagoBase = App.CurrentConfigPayment.ValorMinimoComisionMedioPago;
            var PagoImpuesto = Math.Round(PagoBase * App.CurrentConfigPayment.TasaImptoComisionMedioPago,
                App.CurrentConfigPayment.DecimalesPuntos);
            return dinerobase + PagoBase + PagoImpuesto;
        }

        /// <summary>
        /// Builds the tax request from the cart, stores the reply, and sets the points bounds. It
        /// then computes the initial split at the minimum points and hides the loading popup. It is
        /// async void, so callers cannot await it or see its exceptions; failures are handled here.
        /// </summary>
        public async void ValorCarrito()
        {
            try
            {
                var ListItems = new List<Premio>();
                PremiosImpuestos premiosImpuestos = new PremiosImpuestos();
                premiosImpuestos.IDPunto = App.CurrentAccount.IDPunto;
                // The list is attached before it is filled; the items added below are still sent,
                // because both names refer to the same list.
                premiosImpuestos.Premios = ListItems;

                foreach (var item in App.Cart.Items)
                {
                    ListItems.Add(new Premio()
                    {
                        IDPremio = item.SelectedProduct.IDPremio, IDCatalogo = item.SelectedProduct.IDCatalogo,
                        PuntosUnidad = (int)item.SelectedProduct.Puntos, Cantidad = item.Amount
                    });
                }

                ResponsePremios = await DataAccess.DataAccess.ImpuestosPremios(premiosImpuestos);
                ValorMaximoPagoPuntos = App.Cart.Total();
                // Example: a cart total of 1000 with a configured share of 0.3 gives a minimum of
                // 300 points.
                ValorMinimoPagoPuntos = Math.Round(ValorMaximoPagoPuntos * App.CurrentConfigPayment.PorcentajePagoEnPuntos, 8);
                CalculoConPuntos(ValorMinimoPagoPuntos);
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                var p = new DialogParameters();
                p.Add("Message", ex.Message);
                p.Add("Button", "Cerrar");
                p.Add("SVGImage", "SVGError.svg");
                // CallBack navigates back once the user closes this dialog.
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", p, CallBack);
            }
        }

        public void CallBack(IDialogResult dialogResult)
        {
            _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Rewrites each ResponsePremios item for the given money fraction and returns the sum of
        /// the item totals. Example: a subtotal of 10000 at a fraction of 0.69 gives a base of
        /// 6900, and a tax of 0.19 makes a total of 8211. It needs ResponsePremios to be loaded by
        /// ValorCarrito first.
        /// </summary>
        public double DineroBase(float porcentajePagoDinero)
        {

            var VTotalPesos = 0f;
            foreach (var item in ResponsePremios)
            {
                item.ValorBase = (float)(Math.Round(item.SubTotalItem * porcentajePagoDinero, App.CurrentConfigPayment.DecimalesPuntos));
                item.ValorImpuesto = (float)(Math.Round(item.ValorBase * item.PorcentajeImpuesto, App.CurrentConfigPayment.DecimalesPuntos));
                item.Total = item.ValorBase + item.ValorImpuesto;
                // Points charged for the item: quantity times points per unit times the points
                // share.
                item.PuntosEquivalentes = (float)(Math.Round(item.Cantidad * item.PuntosUnidad * (1 - porcentajePagoDinero),8));
                VTotalPesos += item.Total;
            }

            // The float sum becomes a double by way of its string form.
            return double.Parse(VTotalPesos.ToString());
        }
        /// <summary>
        /// Non-integer values are floored (1234.5 gives 1234). Whole values drop to the lower
        /// multiple of 10 (1234 gives 1230, 1230 stays 1230).
        /// </summary>
        private double RedondearSaldo(double valor)
        {
            var num2 = Math.Ceiling(valor);
            if (num2 > valor)
                return Math.Floor(valor);
            return (num2) - ((num2) % 10);
        }

        #endregion Methods

        #region Commands

        /// <summary>
        /// Runs on the Continuar button. It validates the money part and sends the redemption with
        /// the current split, then either opens the success page or shows the server's first error.
        /// </summary>
        public async void Continuar()
        {
            try
            {
                // Below the configured minimum money payment, the user sees the minimum and
                // nothing is sent.
                if (PagoenDinero < App.CurrentConfigPayment.ValorPagoMinimo)
                {
                    var p = new DialogParameters();
                    p.Add("Message", "El pago mínimo en en dinero es de " + App.CurrentConfigPayment.ValorPagoMinimo.ToString("N" + App.CurrentConfigPayment.DecimalesPuntos));
                    p.Add("Button", "Aceptar");
                    p.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", p);
                    return;
                }
                if (!_procesando)
                {
                    App.Instance.ShowPopupLoading();
                    var productosXId = App.Cart.GetStringProducts();
                    ResponseRedencionPagoMixto responseRedencion;
                    if (App.CurrentProgram.PermiteActualizarDirecciones)
                    {
                        var request = new RequestRedencion()
                        {
                            IDPremios_Cantidades = productosXId,
                            Observaciones = "",
                            NroFacturaExterna = "",
                            NroReserva = ""
                        };
                        request.Fecha = DateTime.Now.Date.ToString();
                        request.CodigoProductoExterno = "";
                        // The address chosen in the address list is used when there is one;
                        // otherwise the establishment's address is used.
                        request.IDDireccion = App.CurrentIDDireccion != null
                            ? App.CurrentIDDireccion.IDDireccion
                            : App.CurrentAccount.DireccionEstablecimiento.IDDireccion;
                        request.IDCuenta = Settings.IdCuenta;
                        request.IDMoneda = 0;
                        // Both amounts are truncated, not rounded; for example, 12345.67 is sent
                        // as 12345.
                        request.MontoPuntos = (int)PagoEnPuntos;
                        request.MontoPagadoEnMoneda = (int)PagoenDinero;
                        request.MontoImpuestos = 0;
                        request.MontoTotal = 0;
                        request.MontoBaseMargenCyrivik = 0;
                        request.MontoMargenCyrivik = 0;
                        // The edited contact's string ID is parsed to an int; the current contact
                        // comes next, and 0 is used when neither is set.
                        request.IDContacto = App.CurrentEditContacto != null
                            ? int.Parse(App.CurrentEditContacto.IDContacto)
                            : App.CurrentIDContacto != null
                                ? App.CurrentIDContacto.IDContacto
                                : 0;
                        request.EsPedidoConfirmado = true;
                        request.CodigoDeAutorizacion = CodigoDeAutorizacion != null ? CodigoDeAutorizacion : "";
                        responseRedencion =
                            await DataAccess.DataAccess.PostRedencionMixPay(request);
                        if (responseRedencion.Errores[0].IDCodigo == 0)
                        {
                            _procesando = true;
                        }
                    }
                    else
                    {
                        var request = new RequestRedencion()
                        {
                            IDPremios_Cantidades = productosXId,
                            Observaciones = "",
                            NroFacturaExterna = "",
                            NroReserva = ""
                        };
                        request.Fecha = DateTime.Now.Date.ToString();
                        request.CodigoProductoExterno = "";
                        request.IDDireccion = 0;
                        request.IDCuenta = Settings.IdCuenta;
                        request.IDMoneda = 0;
                        request.MontoPuntos = (int)PagoEnPuntos;
                        request.MontoPagadoEnMoneda = (int)PagoenDinero;
                        request.MontoImpuestos = 0;
                        request.MontoTotal = 0;
                        request.MontoBaseMargenCyrivik = 0;
                        request.MontoMargenCyrivik = 0;
                        request.IDContacto = 0;
                        request.EsPedidoConfirmado = true;
                        request.CodigoDeAutorizacion = CodigoDeAutorizacion != null ? CodigoDeAutorizacion : "";
                        responseRedencion =
                            await DataAccess.DataAccess.PostRedencionMixPay(request);
                    }
                    App.Instance.HidePopup();
                    // Only the first entry of Errores is checked; an IDCodigo of 0 means success.
                    if (responseRedencion.Errores[0].IDCodigo == 0)
                    {
                        // Categories and "IDPremio:Amount" pairs are each joined with "|", and
                        // they are read before the cart is replaced below.
                        var categorias = string.Join("|", App.Cart.Items.Select(a => a.SelectedProduct.IDCategoria).ToArray()); ;
                        var items =  string.Join("|",App.Cart.Items.Select(a => a.SelectedProduct.IDPremio + ":" + a.Amount).ToArray());;
                        
                        // The tracked value and virtual-coin amounts are the formatted labels, not
                        // the raw numbers.
                        GasCall.Track_Event("purchase", new Dictionary<string, string>{
                            {"ParameterTarget", "detalles_pedido_mixto"},
                            {"ParameterLocation", "baja"},
                            {"ParameterType", "btn"},
                            {"kParameterValue", PagoDineroLabel},
                            {"kParameterTransactionID", responseRedencion.IDPedido.ToString()},
                            {"kParameterTax", "0"},
                            {"kParameterShipping", "0"},
                            {"kParameterItems", items},
                            {
                                "ParameterCategory",categorias
                            },
                            {"kParameterCurrency", "COP"},
                            {"ParameterQuantity", App.Cart.Items.Count().ToString()},
                            {"ParameterPurchaseType", "mix_pay"},
                            {"ParameterVirtualCoinValue", PagoPuntosLabel},
                            {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                            });
                        // The cart is emptied only after the request succeeds and the event has
                        // read its items.
                        App.Cart = new Cart();
                        var navParameters1 = new NavigationParameters();
                        navParameters1.Add("Compra", responseRedencion);
                        await _navigationService.NavigateAsync("SucessFulMixPayPage", navParameters1);
                    }
                    else
                    {
                        var p = new DialogParameters();
                        p.Add("Message", responseRedencion.Errores[0].Mensaje);
                        p.Add("Button", "Cerrar");
                        p.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", p);
                    }
                }
            }
            catch (Exception e)
            {
                App.Instance.HidePopup();
                var p = new DialogParameters();
                p.Add("Message", e.Message);
                p.Add("Button", "Aceptar");
                p.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", p);
            }
        }
        #endregion Commands

        private void Popup_popupcerrado(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts the store-rating flow when the popup disappears.
        /// </summary>
        private void Popup_Disappearing(object sender, EventArgs e)
        {
            CallRating();
        }
        
        /// <summary>
        /// Refreshes the user account and, if the program asks for store ratings and the app has
        /// not been rated, offers the rating prompt.
        /// </summary>
        public async void CallRating()
        {
            try
            {
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                // The "HasQualifiedApp" property must already exist; otherwise the lookup throws
                // and the catch shows the error.
                if (App.CurrentProgram.SolicitaCalificacionTienda &&
                    !(bool) Xamarin.Forms.Application.Current.Properties["HasQualifiedApp"])
                {
                    bool answer = await App.Current.MainPage.DisplayAlert("Calificación",
                        App.CurrentProgram.MensajeCalificacionTienda, "Calificar", "Cancelar");
                    if (answer == true)
                    {
                        DependencyService
                            .Get<IRatingService>(DependencyFetchTarget.GlobalInstance)
                            ?.ShowRatingPrompt();
                        // The flag is saved so the prompt is not offered again after the user
                        // accepts.
                        Xamarin.Forms.Application.Current.Properties["HasQualifiedApp"] = true;
                        await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("*** Esto es un error: " + e);
                var p = new DialogParameters();
                p.Add("Message", e.Message);
                p.Add("Button", "Aceptar");
                p.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", p);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The "is" test is false for a missing or differently typed parameter, so the
            // authorization code keeps its previous value.
            if (parameters["CodeValidation"] is EditUpdateDataUser)
            {
                editUpdateDataUser = (EditUpdateDataUser)parameters["CodeValidation"];
                CodigoDeAutorizacion = editUpdateDataUser.Codigo;
            }
        }
    }
}
