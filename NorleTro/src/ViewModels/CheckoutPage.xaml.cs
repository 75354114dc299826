using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using NorleTro.Models.Rest;
using System.Linq;
using Xamarin.Essentials;
using Plugin.Geolocator;
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.Views;

namespace NorleTro.ViewModels
{
    public class CheckoutPageViewModel : NorleTro.Controls.ViewModelBase
    {
        /// <summary>
        /// Static handle assigned in the constructor. Each new instance overwrites it, so it always
        /// points at the most recently created checkout view model.
        /// </summary>
        public static CheckoutPageViewModel Instance;
        #region Fields

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private bool _isFirstTimeCheck;
        private bool _isFirstTimeCheckTYC;
        private bool isFirstTimeShow = true;
        private bool isFirstTimeShowCheckTYC = true;
        private string _ciudad;
        private string _ciudadAndDepartamento;
        private string _direccion;
        private string _departamento;
        private string _email;
        private string _telefono;
        private string _indicativo;
        private string _indicativotelefono;
        private string _editContacto;
        /// <summary>
        /// Public backing field of EdicionContacto. Writing it directly skips the change
        /// notification that SetProperty raises in the property setter.
        /// </summary>
        public bool _editContacto2;
        private bool _confirmarCheck; 
        private bool _confirmarCheckTYC;
        private bool verDetalle;
        private bool _isEnableContinue;
        /// <summary>
        /// Starts true. ValidacionFlujoCheck writes this field directly rather than through the
        /// IsCheckEnable setter.
        /// </summary>
        private bool _isCheckEnable = true;
        private string _saldoNuevo;
        private bool _direccionEnvio;
        private bool _sinDireccionEnvio;
        private string _total;
        private string _descripcion;
        private readonly IDialogService _PopUpService;
        private string _Icono;
        /// <summary>
        /// Guard for the order-posting branch of Continue. The rules for setting and clearing it
        /// are described inside that method.
        /// </summary>
        private bool _procesando;
        private string _listaCompra;
        private string _variables;
        private bool _verDetalleUsuario;
        private string _valores;
        #endregion
        #region properties

        public Models.EditUpdateDataUser editUpdateDataUser { get; set; }
        
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }
        public bool IsFirstTimeCheck
        {
            get => _isFirstTimeCheck;
            set => SetProperty(ref _isFirstTimeCheck, value);
        }
        public bool IsFirstTimeCheckTYC
        {
            get => _isFirstTimeCheckTYC;
            set => SetProperty(ref _isFirstTimeCheckTYC, value);
        }
        public string Telefono
        {
            get => _telefono;
            set => SetProperty(ref _telefono, value);
        }
        public string Indicativo
        {
            get => _indicativo;
            set => SetProperty(ref _indicativo, value);
        }
        public bool EdicionContacto
        {
            get => _editContacto2;
            set => SetProperty(ref _editContacto2, value);
        }
        public bool ConfirmarCheck
        {
            get => _confirmarCheck;
            set => SetProperty(ref _confirmarCheck, value);
        }
        public bool ConfirmarCheckTYC
        {
            get => _confirmarCheckTYC;
            set => SetProperty(ref _confirmarCheckTYC, value);
        }
        /// <summary>
        /// Filled from the CodeValidation navigation parameter in OnNavigatedTo and sent with the
        /// redemption request. A null value is sent as an empty string.
        /// </summary>
        public string CodigoDeAutorizacion { get; set; }
        /// <summary>
        /// The last contact list fetched by ListarDatosContacto or LoadDataContacto. It is written
        /// from a task continuation, so it can still be null right after either call returns.
        /// </summary>
        public Models.ResultContactos resultContacto { get; private set; }
        public DelegateCommand CheckBox_CheckedChanged { get; set; }
        public DelegateCommand CheckBoxTYC_CheckedChanged { get; set; } 
        public DelegateCommand OpenTerminosCommand { get; }
        public List<Models.IndicativeType> TiposIndicativo { get; private set; }
        /// <summary>
        /// Both labels are built once per instance from App.TipoPunto. With a TipoPunto of
        /// "Puntos", the second label reads "Saldo de puntos: ".
        /// </summary>
        public string PuntosRedimirTexto { get; set; } = App.TipoPunto + ":";
        public string NuevoSaldoPuntosTexto { get; set; } = "Saldo de " + App.TipoPunto.ToLower() + ": ";

        public string IndicativoTelefono
        {
            get => _indicativotelefono;
            set => SetProperty(ref _indicativotelefono, value);
        }
        public string EditContacto
        {
            get => _editContacto;
            set => SetProperty(ref _editContacto, value);
        }
        public string Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
        public string Descripcion
        {
            get => _descripcion;
            set => SetProperty(ref _descripcion, value);
        }
        public string SaldoNuevo
        {
            get => _saldoNuevo;
            set => SetProperty(ref _saldoNuevo, value);
        }
        public string Direccion
        {
            get => _direccion;
            set => SetProperty(ref _direccion, value);
        }
        public string Departamento
        {
            get => _departamento;
            set => SetProperty(ref _departamento, value);
        }
        public string Ciudad
        {
            get => _ciudad;
            set => SetProperty(ref _ciudad, value);
        }
        
        public string CiudadAndDepartamento
        {
            get => _ciudadAndDepartamento;
            set => SetProperty(ref _ciudadAndDepartamento, value);
        }
        public bool DireccionEnvio
        {
            get => _direccionEnvio;
            set => SetProperty(ref _direccionEnvio, value);
        }
        public bool SinDireccionEnvio
        {
            get => _sinDireccionEnvio;
            set => SetProperty(ref _sinDireccionEnvio, value);
        }
        public bool IsCheckEnable
        {
            get => _isCheckEnable;
            set => SetProperty(ref _isCheckEnable, value);
        }
        public bool IsEnableContinue
        {
            get => _isEnableContinue;
            set => SetProperty(ref _isEnableContinue, value);
        }
        public bool Verdetalle
        {
            get { return verDetalle; }
            set { SetProperty(ref verDetalle, value); }
        }
        public string Icono
        {
            get => _Icono;
            set => SetProperty(ref _Icono, value);
        }
        public string ListaCompra
        {
            get => _listaCompra;
            set => SetProperty(ref _listaCompra, value);
        }

        public string Variables
        {
            get => _variables;
            set => SetProperty(ref _variables, value);
        }
        public bool VerDetalleUsuario
        {
            get => _verDetalleUsuario;
            set => SetProperty(ref _verDetalleUsuario, value);
        }
        public string Valores
        {
            get => _valores;
            set => SetProperty(ref _valores, value);
        }
        public DelegateCommand ContinueCommand { get; set; }
        public DelegateCommand PagoMixtoComand { get; set; }
        public DelegateCommand EditAddressCommand { get; set; }
        public DelegateCommand AbrirDetalleCommand { get; set; }
        public DelegateCommand EditarDatosCommand { get; set; }
        public DelegateCommand EditContactoCommand { get; set; }
        public DelegateCommand OpenTerminosProductoCommand { get; set; }
        #endregion
        #region Constructor
        
        /// <summary>
        /// Reads App.Cart, App.CurrentUserAccount.Points and App.CurrentAccount without null
        /// checks, so all three must be set before the page's view model is created.
        /// </summary>
        public CheckoutPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            // Both first-time flags start true for every new checkout; nothing in this class sets
            // them back to false.
            IsFirstTimeCheck = true;
            IsFirstTimeCheckTYC = true;
            Icono = "\ue99a";
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            ContinueCommand = new DelegateCommand(Continue);
            OpenTerminosCommand = new DelegateCommand(OpenTerminos);
            EditAddressCommand = new DelegateCommand(EditarDireccion);
            AbrirDetalleCommand = new DelegateCommand(AbrirDetalle);
            EditarDatosCommand = new DelegateCommand(EditarDatos);
            OpenTerminosProductoCommand = new DelegateCommand(OpenTerminosProducto);
            CheckBox_CheckedChanged = new DelegateCommand(CheckedChanged);
            CheckBoxTYC_CheckedChanged = new DelegateCommand(CheckedChangedTYC);
            EditContactoCommand = new DelegateCommand(EditarContacto);

            Instance = this;
            #region valores check
            // N0 groups thousands with the current culture's separator and drops decimals. For
            // example, a cart total of 12500 becomes "12,500" or "12.500", followed by the point
            // type.
            Total = string.Format("{0:N0}", App.Cart.Total()) + " " + App.TipoPunto;
            // Projected balance is the current points balance minus the cart total, formatted the
            // same way. For example, a balance of 20000 and a total of 12500 give "7,500". A total
            // above the balance shows a negative figure.
            SaldoNuevo = string.Format("{0:N0}", App.CurrentUserAccount.Points.Saldo - App.Cart.Total()) + " " + App.TipoPunto;
            ListaCompra = string.Empty;
            // Adds one short product name per cart line, each followed by a newline, so a
            // non-empty list ends with a newline and an empty cart leaves the text empty.
            foreach (var item in App.Cart.Items)
            {
                ListaCompra += item.SelectedProduct.NombreCorto + Environment.NewLine;
            }
            #endregion
            // Records that the user reached checkout step 2, tagged with the current account ID.
            GasCall.Track_Event("checkout_progress", new Dictionary<string, string>() { { "kParameterCheckoutStep", "2" }, { "kParameterCheckoutOption", "Confirmación Compra" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
        }

        #endregion
        #region Methods

        /// <summary>
        /// Shows the catalog terms in a popup web view and falls back to a fixed address when the
        /// program has no catalog URL. With CloseWhenBackgroundIsClicked false, tapping outside the
        /// popup does not close it.
        /// </summary>
        private async void OpenTerminosProducto()
        {
            PopUp_WebView popup = new PopUp_WebView(App.CurrentProgram.URLTyCCatalogo != null ? App.CurrentProgram.URLTyCCatalogo : "https://www.cyrivik.com", null, null) { CloseWhenBackgroundIsClicked = false };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
        }

        private void EditarDatos()
        {
            // Goes back to the previous page without awaiting, so EditarDatos returns before the
            // navigation completes.
            _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Confirm button handler. In the normal path it builds a RequestRedencion from the cart,
        /// posts it, and branches on the first error code in the response. When mixed payment is
        /// active it only navigates. Any exception in the awaited steps reaches the catch, which
        /// hides the loading popup, shows the message and releases the processing guard.
        /// </summary>
        private async void Continue()
        {
            try
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string>() {
                    {"kParameterContentType", "Confirmar" }, 
                    {"ParameterTarget", "confirmar" }, 
                    { "ParameterLocation", "general"}, 
                    { "ParameterType", "btn"}, 
                    { "ParameterText", "continuar"}, 
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

                //In this part we start an asynchronous task which we do not need to return data.
                Task task1 = new Task(() => {
                    //Here we save the users address ID just in case they enter the previous page this address becomes the main one
                    new Services.SMLogicService().SMUpdateAddress(App.CurrentIDDireccion);
                });

                //Here we start the actual task.
                task1.Start();

                // Mixed payment skips both the posting path and the processing guard. MixedPayment
                // receives the same editUpdateDataUser object that OnNavigatedTo stored, which
                // stays null if no CodeValidation parameter arrived.
                if (!App.MixPayActivated)
                {
                    // _procesando is set before the order is posted, so taps while it is sent do
                    // nothing; a refusal or an exception resets it to false, and after an accepted
                    // order it stays true.
                    if (!_procesando)
                    {
                        _procesando = true;
                        // The loading popup is shown before the post. It is hidden right after
                        // PostRedencion returns, and the catch hides it as well.
                        App.Instance.ShowPopupLoading(false);
                        ResponseRedencion IDPedido;
                        // GetStringProducts turns the cart into the IDPremios_Cantidades text.
                        // Both request variants below use the same string.
                        string Productos = App.Cart.GetStringProducts();
                        // When the program allows address management, the request carries the
                        // selected address and contact. Otherwise both IDs are sent as 0.
                        if (App.CurrentProgram.PermiteActualizarDirecciones)
                        {
                            var Info = new Models.Custom.RequestRedencion {
                                IDPremios_Cantidades =Productos,
                                Observaciones = "",
                                NroFacturaExterna = "",
                                NroReserva = "" };

                            // Date keeps only today's date; its time part is midnight, and it is
                            // turned into text with the current culture's format.
                            Info.Fecha = DateTime.Now.Date.ToString();
                            Info.CodigoProductoExterno = "";
                            // Prefers the address stored on App by LoadDataDireccion and falls
                            // back to the account's establishment address.
                            Info.IDDireccion = App.CurrentIDDireccion != null ? App.CurrentIDDireccion.IDDireccion : App.CurrentAccount.DireccionEstablecimiento.IDDireccion;
                            Info.IDCuenta = Helpers.Settings.IdCuenta;
                            // Every amount field in the request is zero; only the product string
                            // describes what is being bought.
                            Info.IDMoneda = 0;
                            Info.MontoPuntos = 0;
                            Info.MontoPagadoEnMoneda = 0;
                            Info.MontoImpuestos = 0;
                            Info.MontoTotal = 0;
                            Info.MontoBaseMargenCyrivik = 0;
                            Info.MontoMargenCyrivik = 0;
                            // Contact priority runs from the edited contact to the selected
                            // contact and then to 0. The edited contact's IDContacto is a string
                            // parsed here, so a non-numeric value throws and ends in the catch.
                            Info.IDContacto = App.CurrentEditContacto != null ? Int32.Parse(App.CurrentEditContacto.IDContacto) : App.CurrentIDContacto != null ? App.CurrentIDContacto.IDContacto : 0;
                            Info.EsPedidoConfirmado = true;
                            Info.CodigoDeAutorizacion = CodigoDeAutorizacion != null ? CodigoDeAutorizacion : "";
                            IDPedido = await DataAccess.DataAccess.PostRedencion(Info);
                        }
                        else
                        {
                            var Info = new Models.Custom.RequestRedencion
                            {
                                IDPremios_Cantidades = Productos,
                                Observaciones = "",
                                NroFacturaExterna = "",
                                NroReserva = ""
                            };
                            Info.Fecha = DateTime.Now.Date.ToString();
                            Info.CodigoProductoExterno = "";
                            // Without address management, no address or contact is attached to the
                            // order.
                            Info.IDDireccion = 0;
                            Info.IDCuenta = Helpers.Settings.IdCuenta;
                            Info.IDMoneda = 0;
                            Info.MontoPuntos = 0;
                            Info.MontoPagadoEnMoneda = 0;
                            Info.MontoImpuestos = 0;
                            Info.MontoTotal = 0;
                            Info.MontoBaseMargenCyrivik = 0;
                            Info.MontoMargenCyrivik = 0;
                            Info.IDContacto = 0;
                            Info.EsPedidoConfirmado = true;
                            Info.CodigoDeAutorizacion = CodigoDeAutorizacion != null ? CodigoDeAutorizacion : "";
                            IDPedido = await DataAccess.DataAccess.PostRedencion(Info);
                        }
                        App.Instance.HidePopup();
                        // The order counts as accepted only when the first Errores entry has
                        // IDCodigo 0; any other code is treated as a refusal and its message is
                        // shown. The list is indexed directly, so an empty list throws and is
                        // handled by the catch.
                        if (IDPedido.Errores[0].IDCodigo == 0)
                        {
                            // Joins the category ID of every cart line with "|", one entry per
                            // line even when categories repeat. For example, two lines in category
                            // 4 give "4|4".
                            string Categories = string.Join("|", App.Cart.Items.Select((a) => a.SelectedProduct.IDCategoria).ToArray().Select( s => s.ToString()));
                            // Each cart line becomes "<IDPremio>:<Amount>", joined with "|". For
                            // example, product 10 ×2 and product 31 ×1 give "10:2|31:1", which is
                            // the format the SM event below expects.
                            string items = string.Join("|", App.Cart.Items.Select(a => a.SelectedProduct.IDPremio.ToString() + ":" + a.Amount.ToString()).ToArray());
                            // Purchase analytics: value, tax and shipping are sent as "0", and the
                            // cart's point total goes in ParameterVirtualCoinValue.
                            GasCall.Track_Event("purchase", new Dictionary<string, string>() {
                            {"kParameterValue", "0" },
                            {"kParameterTransactionID", IDPedido.IDPedido.ToString() },
                            { "kParameterTax", "0"},
                            { "kParameterShipping", "0"},
                            { "kParameterItems", items },
                            { "ParameterCategory", Categories},
                            { "kParameterCurrency", "COP"},
                            { "ParameterQuantity", App.Cart.Items.Count().ToString() },
                            { "ParameterPurchaseType", "points" },
                            { "ParameterVirtualCoinValue", App.Cart.Total().ToString() },
                            { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                            });

                            // Total and line count are captured before App.Cart is replaced below,
                            // because the task can still be running after the new empty cart is in
                            // place.
                            var SMvalue = App.Cart.Total();
                            var SMquantity = App.Cart.Items.Count().ToString();

                            //Sending purchase information to SM for it to calculate scores 
                            Task task = new Task(async () => {
                                await SMService.SMSendEvent(new Dictionary<string, object>() {
                                    {"date", (long)DateTimeOffset.Now.ToUnixTimeSeconds()}, //Unix time in seconds
                                    {"description", "Idpedido: "+IDPedido.IDPedido.ToString()},
                                    {"products", items}, //String must always come in the following format  <productId>:<productquantity>|<productId>:<productquantity>
                                    {"location", "confirmar_general_btn_continuar" }, //Where is this transaction being completed from
                                    {"value", SMvalue}, //Monetary value of the transaction
                                    {"contactExtEventType", "PURCHASE"}, //Type of event
                                    {"externalId", App.CurrentAccount.IDCuenta}, //User ID
                                    {"detail1", "Cantidad: "+SMquantity} //Custom information
                                });
                            });
                            // Started without being awaited, so Continue moves on to navigation
                            // while the SM event is still being sent.
                            task.Start();
                            // The cart is emptied only after an accepted order. A refusal or an
                            // exception keeps the items so the user can try again.
                            App.Cart = new Models.Cart();
                            NavigationParameters p = new NavigationParameters();
                            // SuccessfulPage receives the whole response under the key "Compra".
                            p.Add("Compra", IDPedido);
                            await _navigationService.NavigateAsync("SuccessfulPage", p);
                            // The completion popup cannot be closed by tapping outside it. Its
                            // Disappearing event starts CallRating, and the popupcerrado handler
                            // has an empty body.
                            PopUp_CompletePurchase popup = new PopUp_CompletePurchase(IDPedido) { CloseWhenBackgroundIsClicked = false };
                            popup.Disappearing += Popup_Disappearing;
                            popup.popupcerrado += Popup_popupcerrado;
                            await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(popup, true);
                        }
                        else
                        {
                            _procesando = false;
                            var d = new DialogParameters();

                            d.Add("Message", IDPedido.Errores[0].Mensaje);

                            d.Add("Button", "Cerrar");
                            d.Add("SVGImage", "SVGError.svg");
                            // Shows the server's refusal message in the generic popup;
                            // CloseDialogCallback does nothing with the result.
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", d, CloseDialogCallback);
                        }
                    }
                }
                else
                {
                    NavigationParameters p = new NavigationParameters();
                    p.Add("CodeValidation", editUpdateDataUser);
                    await _navigationService.NavigateAsync("MixedPayment", p);
                }
            }
            catch (Exception e)
            {
                // HidePopup runs on every failure, including failures raised before the loading
                // popup was shown, such as in the first analytics call.
                App.Instance.HidePopup();
                var d = new DialogParameters();
                d.Add("Message", e.Message);
                d.Add("Button", "Aceptar");
                d.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", d, CloseDialogCallback);
                _procesando = false;
            }
        }
        private void AbrirDetalle()
        {
            if (Icono == "\ue951")
            {
                Icono = "\ue950";
                Verdetalle = true;
            }
            else
            {
                Icono = "\ue951";
                Verdetalle = false;
            }
        }
        /// <summary>
        /// Runs when the completion popup leaves the screen, which only happens after an accepted
        /// order.
        /// </summary>
        private void Popup_Disappearing(object sender, EventArgs e)
        {
           
            CallRating();
        }

        private void Popup_popupcerrado(object sender, EventArgs e)
        {
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Reloads App.CurrentUserAccount after the purchase. Then, if the program requests store
        /// ratings and the user has not rated yet, it offers the rating prompt.
        /// </summary>
        public async void CallRating()
        {
            try
            {
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Helpers.Settings.IdCuenta);
                // The HasQualifiedApp key must already exist in Application.Current.Properties. A
                // missing key throws KeyNotFoundException and ends in the error dialog, and the
                // cast also throws if the stored value is not a bool.
                if (App.CurrentProgram.SolicitaCalificacionTienda && !(bool)Xamarin.Forms.Application.Current.Properties["HasQualifiedApp"])
                {
                    bool res = await Application.Current.MainPage.DisplayAlert("Calificación", App.CurrentProgram.MensajeCalificacionTienda, "Calificar", "Cancelar");
                    if (res)
                    {
                        var ratingService = Xamarin.Forms.DependencyService.Get<Controls.IRatingService>();
                        // If no IRatingService is registered for the platform, the
                        // null-conditional call skips the prompt, but the flag below is still set.
                        ratingService?.ShowRatingPrompt();
                        // The saved flag persists across launches, so the prompt is offered only
                        // until the user accepts once. Choosing Cancel leaves the flag false, so
                        // the question appears again after the next purchase.
                        Application.Current.Properties["HasQualifiedApp"] = true;
                        await Application.Current.SavePropertiesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("*** Esto es un error: " + ex);
                var d = new DialogParameters();
                d.Add("Message", ex.Message);
                d.Add("Button", "Aceptar");
                d.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", d, CloseDialogCallback);              
            }
        }
        /// <summary>
        /// Opens the app's terms in WebViewPage, passing the title and URL as navigation
        /// parameters.
        /// </summary>
        private async void OpenTerminos()
        {
            try
            {
                NavigationParameters p = new NavigationParameters();
                p.Add("Title", "Terminos y condiciones");
                p.Add("Url", App.CurrentProgram.UrlTerminosCondicionesApp);
                await _navigationService.NavigateAsync("WebViewPage", p);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("*** Esto es un error: " + e);
                var d = new DialogParameters();
                d.Add("Message", e.Message);
                d.Add("Button", "Aceptar");
                d.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", d, CloseDialogCallback);               
            }
        }
        /// <summary>
        /// Records the "agregar_direccion" tap and then opens the address list page.
        /// </summary>
        private async void EditarDireccion()
        {
            try
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string>() {
                    {"kParameterContentType", "Confirmar" },
                    {"ParameterTarget", "confirmar" },
                    { "ParameterLocation", "direccion"},
                    { "ParameterType", "btn"},
                    { "ParameterText", "agregar_direccion"},
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });
                await _navigationService.NavigateAsync("MyAddresses");
            }
            catch (Exception e)
            {
                System.Console.WriteLine("*** Esto es un error: " + e);
                var d = new DialogParameters();
                d.Add("Message", e.Message);
                d.Add("Button", "Aceptar");
                d.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", d, CloseDialogCallback);          
            }
        }
        /// <summary>
        /// Records the "agregar_contacto" tap and then opens the contact page.
        /// </summary>
        private async void EditarContacto()
        {
            try
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string>() { {"kParameterContentType", "Confirmar" }, {"ParameterTarget", "confirmar" }, { "ParameterLocation", "contacto"}, { "ParameterType", "btn"}, { "ParameterText", "agregar_contacto"}, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
                await _navigationService.NavigateAsync("MyContacto");
            }
            catch (Exception e)
            {
                System.Console.WriteLine("*** Esto es un error: " + e);
                var d = new DialogParameters();
                d.Add("Message", e.Message);
                d.Add("Button", "Aceptar");
                d.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", d, CloseDialogCallback);              
            }
        }
        /// <summary>
        /// Starts the contact fetch and returns at once. resultContacto is set later by a
        /// continuation that runs on the current task scheduler, not on the UI context that the
        /// other loaders use. The try covers only starting the call, and HidePopup runs before the
        /// data arrives.
        /// </summary>
        public void ListarDatosContacto()
        {
            try
            {
                Models.ResultContactos result = new Models.ResultContactos();
                DataAccess.DataAccess.GetListarContactoAsync(App.CurrentUserAccount.AccountId).ContinueWith((task =>
                {
                    resultContacto = task.Result;
                }));
            }
            catch (Exception e)
            {
                System.Console.WriteLine("*** Esto es un error: " + e);
                App.Instance.HidePopup();
                var d = new DialogParameters();
                d.Add("Message", e.Message);
                d.Add("Button", "Aceptar");
                d.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", d);              
            }
            App.Instance.HidePopup();
        }
        /// <summary>
        /// Picks the phone prefix in this order: the account's CodigoArea, then the edited
        /// contact's Indicativo, then "+57". If App.CurrentEditContacto is null, the dereference
        /// throws and the catch also falls back to "+57".
        /// </summary>
        public async void AsignarDatosContactoUser()
        {
            try
            {
                Indicativo = string.IsNullOrEmpty(App.CurrentAccount.CodigoArea) ? (string.IsNullOrEmpty(App.CurrentEditContacto.Indicativo) ? "+57" : App.CurrentEditContacto.Indicativo) : App.CurrentAccount.CodigoArea;
            }
            catch (Exception)
            {
                Indicativo = "+57";
            }
            // Uses whatever is in Telefono, so callers set it first. For example, prefix "+1" and
            // Telefono "5551234" give "+1 5551234".
            IndicativoTelefono = Indicativo + " " + Telefono;
        }

        #endregion
        #region ValidationCheckFlow
        /// <summary>
        /// With address management, continuing requires both a non-empty Direccion and a non-empty
        /// Telefono. Address and contact load separately and both call this method, so whichever
        /// finishes last decides the result. Without address management the flags are left
        /// unchanged. In every case the loading popup is hidden and the page is told, through its
        /// static Instance, to refresh its check buttons.
        /// </summary>
        private void ValidacionFlujoCheck()
        {
            if (App.CurrentProgram.PermiteActualizarDirecciones)
            {
                if (!string.IsNullOrEmpty(Direccion) && !string.IsNullOrEmpty(Telefono))
                {
                    _isCheckEnable = true;
                    IsEnableContinue = true;
                }
                else
                {
                    _isCheckEnable = false;
                    IsEnableContinue = false;
                }
            }
            App.Instance.HidePopup();
            Views.CheckoutPage.Instance.ActivacionesCheckButton();
        }
        /// <summary>
        /// Marks the contact as edited through the property, so change notification is raised.
        /// Nothing in this class resets it.
        /// </summary>
        public void asignarEditContacto()
        {
            EdicionContacto = true;
        }
        #endregion 
        #region Response Method
        /// <summary>
        /// Fills the address fields by one of three paths. An address already stored on App is
        /// shown directly. With no stored address, the account's addresses are fetched. Without
        /// address management, the user profile's address and city are used.
        /// </summary>
        public void LoadDataDireccion()
        {
            if (App.CurrentProgram.PermiteActualizarDirecciones)
            {
                if (App.CurrentIDDireccion == null)
                {
                    // This runs as a continuation on the UI thread, which sets the properties.
                    // If nothing comes back, ValidacionFlujoCheck is never called: the loading
                    // popup is hidden and the continue button keeps its current state.
                    DataAccess.DataAccess.GetAddressUser(App.CurrentUserAccount.AccountId).ContinueWith((result =>
                    {
                        // The continuation runs after the fetch has finished, so reading Result
                        // does not block. A faulted fetch makes Result throw an AggregateException
                        // inside the continuation.
                        var ListaDirecciones = result.Result;
                        if (ListaDirecciones != null && ListaDirecciones.Count != 0)
                        {
                            SinDireccionEnvio = false;
                            DireccionEnvio = true;
                            // The first address is the fallback. The loop replaces it with the
                            // first address marked Principal and then stops.
                            App.CurrentIDDireccion = result.Result.First();
                            foreach (AddressObj direccion in ListaDirecciones)
                            {
                                if (direccion.Principal)
                                {
                                    App.CurrentIDDireccion = direccion;
                                    break;
                                }
                            }
                            Direccion = App.CurrentIDDireccion.Direccion;
                            Ciudad = App.CurrentIDDireccion.Ciudad;
                            Departamento = App.CurrentIDDireccion.Departamento;
                            // Leaves out the separator when there is no department: "Medellín"
                            // alone rather than "Medellín - Antioquia".
                            if (string.IsNullOrEmpty(Departamento))
                            {
                                CiudadAndDepartamento = Ciudad;
                            }
                            else
                            {
                                CiudadAndDepartamento = Ciudad + " - " + Departamento;
                            }
                            Descripcion = "Antes de finalizar tu pedido, confirma que la dirección de envío sea correcta, de lo contrario comunícate a nuestra Línea de atención " +
                            App.CurrentProgram.NumeroCallCenterBta + ".";
                            ValidacionFlujoCheck();
                        }
                        else
                        {
                            DireccionEnvio = false;
                            SinDireccionEnvio = true;
                            App.Instance.HidePopup();
                        }
                    }), TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    // A stored address is reused without a new fetch, so an address chosen
                    // elsewhere stays selected when this page reloads.
                    Direccion = App.CurrentIDDireccion.Direccion;
                    Ciudad = App.CurrentIDDireccion.Ciudad;
                    Departamento = App.CurrentIDDireccion.Departamento;
                    SinDireccionEnvio = false;
                    DireccionEnvio = true;
                    if (string.IsNullOrEmpty(Departamento))
                    {
                        CiudadAndDepartamento = Ciudad;
                    }
                    else
                    {
                        CiudadAndDepartamento = Ciudad + " - " + Departamento;
                    }
                    Descripcion = "Antes de finalizar tu pedido, confirma que la dirección de envío sea correcta, de lo contrario comunícate a nuestra Línea de atención " +
                    App.CurrentProgram.NumeroCallCenterBta + ".";
                    ValidacionFlujoCheck();
                }
            }
            else
            {
                // Only the profile's address and city are set; Departamento, CiudadAndDepartamento
                // and SinDireccionEnvio are not touched here.
                DireccionEnvio = false;
                Direccion = App.CurrentUserAccount.User.Address;
                Ciudad = App.CurrentUserAccount.User.City;

                Descripcion = "Antes de finalizar tu pedido, confirma que la dirección de envío sea correcta, de lo contrario comunícate a nuestra Línea de atención " +
                    App.CurrentProgram.NumeroCallCenterBta + ".";
                ValidacionFlujoCheck();
            }
        }
        /// <summary>
        /// Fills Email and Telefono by the first source that applies: the selected contact on App,
        /// the edited contact on App, or a fetched list. Without address management, the account's
        /// own email and mobile number are used. Every path that finds data sets Telefono before
        /// calling AsignarDatosContactoUser, which reads it.
        /// </summary>
        public async void LoadDataContacto ()
        {
            if (App.CurrentProgram.PermiteActualizarDirecciones)
            {
                    if(App.CurrentIDContacto != null)
                    {
                        Email = App.CurrentIDContacto.Correo;
                        // A selected contact supplies Telefono1, while an edited contact supplies
                        // Celular.
                        Telefono = App.CurrentIDContacto.Telefono1;
                        AsignarDatosContactoUser();
                        ValidacionFlujoCheck();
                    }
                else if (App.CurrentEditContacto == null)
                {
                    try
                    {
                        await DataAccess.DataAccess.GetListarContactoAsync(App.CurrentUserAccount.AccountId).ContinueWith((result =>
                        {
                            resultContacto = result.Result;
                            // A null result throws inside the continuation, on the UI thread, and
                            // the awaiting try below catches it.
                            List<Models.EditContacto> lista = result.Result.Data;
                            if (lista != null && lista.Count != 0)
                            {
                                // Every entry marked Principal is applied in turn, so if several
                                // are marked the last one wins. If none is marked, Email and
                                // Telefono stay unchanged, but validation still runs.
                                for (int i = 0; i < lista.Count; i++)
                                {
                                    if (lista[i].Principal)
                                    {
                                        App.CurrentEditContacto = lista[i];
                                        Email = App.CurrentEditContacto.Correo;
                                        Telefono = App.CurrentEditContacto.Celular;
                                    }
                                }
                                AsignarDatosContactoUser();
                                ValidacionFlujoCheck();
                            }
                            else
                            {
                                // For an empty or missing Data list, only the loading popup is
                                // hidden, and the continue state is left as it was.
                                App.Instance.HidePopup();
                            }

                        }), TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("*** Esto es un error: " + e);
                        App.Instance.HidePopup();
                        var d1 = new DialogParameters();
                        d1.Add("Message", e.Message);
                        d1.Add("Button", "Aceptar");
                        d1.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", d1);              
                    }
                }
                else
                {
                    Email = App.CurrentEditContacto.Correo;
                    Telefono = App.CurrentEditContacto.Celular;
                    AsignarDatosContactoUser();
                    ValidacionFlujoCheck();
                }
            }
            //AUTOGESTION FLUJO
            else   
            {
                Email = App.CurrentAccount.Email;
                Telefono = App.CurrentAccount.TelefonoCelular;
                AsignarDatosContactoUser();
                ValidacionFlujoCheck();
            }
        }
        #endregion 

        #region Overrides

        /// <summary>
        /// Reads two optional inputs. CodeValidation carries the EditUpdateDataUser whose Codigo
        /// becomes the order's authorization code. The user detail section is shown only when both
        /// txtVariables and txtValores are non-null; otherwise it is hidden.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["CodeValidation"] != null)
            {
                // The cast throws InvalidCastException if the parameter holds a different type.
                editUpdateDataUser = (Models.EditUpdateDataUser)parameters["CodeValidation"];
                CodigoDeAutorizacion = editUpdateDataUser.Codigo;
            }

            if (parameters["txtVariables"] != null && parameters["txtValores"] != null)
            {
                Variables = (string)parameters["txtVariables"];
                Valores = (string)parameters["txtValores"];
                VerDetalleUsuario = true;
            }
            else
            {
                VerDetalleUsuario = false;
            }
        }

        #endregion
        #region TYC&check Methods
        /// <summary>
        /// Command for the address confirmation check. It only records the "confirmar_direccion"
        /// event and does not read or change ConfirmarCheck.
        /// </summary>
        public void CheckedChanged()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>() {
                { "kParameterContentType", "Confirmar" },
                { "ParameterTarget", "confirmar" },
                { "ParameterLocation", "confirmar"},
                { "ParameterType", "btn"},
                { "ParameterText", "confirmar_direccion"},
                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
            });
        }
        /// <summary>
        /// Command for the terms check. It only records the "confirmar_terminos" event and leaves
        /// ConfirmarCheckTYC untouched.
        /// </summary>
        public void CheckedChangedTYC()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>() { { "kParameterContentType", "Confirmar" }, { "ParameterTarget", "confirmar" }, { "ParameterLocation", "confirmar" }, { "ParameterType", "btn" }, { "ParameterText", "confirmar_terminos" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
        }
        #endregion
    }
}
