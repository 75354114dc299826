/*
 * Drives a screen where the user gets a quote for a money amount in the account's points, then
 * redeems it for a code shown as a QR code or a Code 128 barcode. Construction reads the point
 * type from App, starts Inicializar to load the point and currency names and whether transfers are
 * offered, and wires the commands. ExchangeRateOfMoneyForPoints turns the typed Dinero into a
 * quote held in TasaCambio and checks it against the account balance. CanjePuntosPorDinero posts
 * that quote's amount, keeps the returned CotizacionRedencion, saves it to application properties
 * and renders its code. VisibleQR and VisibleBarcode rebuild ContentQrOrBarcode from
 * CotizacionRedencion and swap the highlight of the two toggles.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using Unity;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    class ChangePointsForMoneyViewModel : Controls.ViewModelBase
    {
        /// <summary>
        /// Frame style of the QR toggle. It swaps with StyleFrameBarCode between the
        /// "FrameBarCodeQRGR" and "FrameBarCodeQRPC" resources, so exactly one toggle carries each
        /// style.
        /// </summary>
        public Style StyleFrameQR
        {
            get
            {
                return _StyleFrameQR;
            }
            set
            {
                SetProperty(ref _StyleFrameQR, value);
            }
        }
        public Style StyleFrameBarCode
        {
            get
            {
                return _StyleFrameBarCode;
            }
            set
            {
                SetProperty(ref _StyleFrameBarCode, value);
            }
        }
        /// <summary>
        /// These initializers read Application.Current.Resources while the view model is being
        /// constructed. The ResourceDictionary indexer throws on a missing key, so these resource
        /// keys must exist before the first instance is created.
        /// </summary>
        private Style _StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
        private Style _StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
        /// <summary>
        /// Icon tint of the QR toggle. It swaps with ColorIconBarCode between "PrimaryColor" and
        /// "ColorQRBarCode", following the same pattern as the frame styles.
        /// </summary>
        public Color ColorIconQR
        {
            get
            {
                return _ColorIconQR;
            }
            set
            {
                SetProperty(ref _ColorIconQR, value);
            }
        }
        public Color ColorIconBarCode
        {
            get
            {
                return _ColorIconBarCode;
            }
            set
            {
                SetProperty(ref _ColorIconBarCode, value);
            }
        }

        private Color _ColorIconQR = (Color)Application.Current.Resources["PrimaryColor"];
        private Color _ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];
        /// <summary>
        /// Static handle to the most recently constructed view model. The constructor overwrites it
        /// each time, so it always points at the newest instance.
        /// </summary>
        public static ChangePointsForMoneyViewModel Instance;
        readonly INavigationService _navigationService;
        public string TipoPunto
        {
            get { return _tipoPunto; }
            set
            {
                SetProperty(ref _tipoPunto, value);
            }
        }
        private string _tipoPunto;
        public string TituloTipoPunto
        {
            get { return _titulotipoPunto; }
            set
            {
                SetProperty(ref _titulotipoPunto, value);
            }
        }
        private string _titulotipoPunto;
        public string DineroTipoPunto
        {
            get { return _dinerotipoPunto; }
            set
            {
                SetProperty(ref _dinerotipoPunto, value);
            }
        }
        private string _dinerotipoPunto;

        readonly Prism.Services.IPageDialogService _dialogService;
        readonly Prism.Services.Dialogs.IDialogService _PopUpService;
        public ChangePointsForMoneyViewModel(INavigationService navigationService, Prism.Services.IPageDialogService dialogService, Prism.Services.Dialogs.IDialogService PopUpService)
        {

            Instance = this;
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            TipoPunto = App.TipoPunto;
            // Both labels are built once from App.TipoPunto here. Later changes to TipoPunto do
            // not rebuild them.
            TituloTipoPunto = "Ahora tienes estos " + TipoPunto + ":";
            DineroTipoPunto = "Conoce la equivalencia de tus " + TipoPunto + " y cámbialos por dinero real.";
            // Inicializar is async void. It runs synchronously only up to its first await, so the
            // commands and the assignments below run while the rate request may still be pending.
            Inicializar();
            OnTappedPuntosDinero = new DelegateCommand(ViewChangePointsForMoney);
            ExhangePointsForMoney = new DelegateCommand(CanjePuntosPorDinero);
            OnTappedShareCode = new DelegateCommand(ShareText);
            ViewQRCommand = new DelegateCommand(VisibleQR);
            ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
            OnTappedTransferirPuntos = new DelegateCommand(NavigateTranferirPuntos);
            // Placeholder point name. If the rate request in Inicializar finishes after this line,
            // its NombrePunto replaces this value.
            TipoPuntos = App.CurrentAccount.TipoPunto;
            CotizacionRedencion = null;
            RedencionVisible = false;
            // Starting state: no quote or redemption panels are shown, and the QR toggle is
            // highlighted while the barcode toggle is grey. VisibleQR applies the same state again
            // later.
            ColorQR = (Color)App.Current.Resources["PrimaryColor"];
            ColorBarCode = Color.LightGray;
            CambioVisible = false;
            StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
            ColorIconQR = (Color)Application.Current.Resources["PrimaryColor"];
            StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
            ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];
        }
        /// <summary>
        /// Logs a "share" analytics event carrying the redemption code and the account ID, then
        /// opens the platform share sheet with the code as plain text. It reads
        /// CotizacionRedencion, so it needs a completed redemption.
        /// </summary>
        public async void ShareText()
        {
            Services.GasCall.Track_Event("share", new System.Collections.Generic.Dictionary<string, string> {
                { "kParameterContentType" , "transfer" },
                { "kParameterItemID", CotizacionRedencion.CodigoQR },
                  {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
            });
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = CotizacionRedencion.CodigoQR
            });
        }
        /// <summary>
        /// Builds a QR image of Redencion.CodigoQR inside a white StackLayout and publishes it
        /// through ContentQrOrBarcode. The encoder size is 600x325, while the container requests
        /// 600x200.
        /// </summary>
        public void GeneracionCodigoQR(Models.RedemptionRateOfChange Redencion)
        {
            ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode;
            barcode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                BarcodeOptions = { Width = 600, Height = 325, },
                BarcodeValue = Redencion.CodigoQR,
                BackgroundColor = Color.White,
            };
            // ContentQrOrBarcode receives two new instances in turn, an empty one and then the
            // filled one. Each assignment is a different object, so SetProperty raises a change
            // notification for both, and bindings see an empty view before the new code.
            ContentQrOrBarcode = new ContentView() { Content = null };
            StackLayout stacklayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 600,
                HeightRequest = 200,
                BackgroundColor = Color.White
            };
            stacklayout.Children.Add(barcode);
            ContentQrOrBarcode = new ContentView() { Content = stacklayout };
        }
        /// <summary>
        /// Barcode counterpart of GeneracionCodigoQR. It encodes CodigoQR as Code 128 at 600x200
        /// with 30 units of padding. Any exception thrown while building is swallowed, which leaves
        /// the previous ContentQrOrBarcode in place.
        /// </summary>
        public void GeneracionCodigoBarras(Models.RedemptionRateOfChange Redencion)
        {
            try
            {
                ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode;
                barcode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BarcodeFormat = ZXing.BarcodeFormat.CODE_128,
                    BarcodeOptions = { Width = 600, Height = 200, },
                    BarcodeValue = Redencion.CodigoQR,
                    BackgroundColor = Color.White
                };
                StackLayout stacklayout = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 600,
                    HeightRequest = 200,
                    Padding = 30,
                    BackgroundColor = Color.White
                };
                stacklayout.Children.Add(barcode);
                ContentQrOrBarcode = new ContentView() { Content = null };
                ContentQrOrBarcode = new ContentView() { Content = stacklayout };
                // This leaves the QR toggle highlighted. VisibleBarcode sets the colors the other
                // way only after calling this method, so moving those assignments ahead of the
                // call would let these lines win.
                ColorQR = (Color)App.Current.Resources["PrimaryColor"];
                ColorBarCode = Color.LightGray;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads the display names with the loading popup shown. On success it stores NombrePunto
        /// and nombreMoneda and decides AvailableTransfer. On any exception it hides the popup and
        /// shows the exception message in the generic dialog.
        /// </summary>
        async void Inicializar()
        {
            try
            {
                App.Instance.ShowPopupLoading(false); 
                Models.ExchangeRate exchangeRate = await DataAccess.DataAccess.GetTasaDeCambioAsync(Helpers.Settings.IdCuenta, 1, 0);
                TipoPuntos = exchangeRate.NombrePunto;
                TipoMoneda = exchangeRate.nombreMoneda;
                // Transfers are offered only when the current program's MenusAcceso has at least
                // one entry whose IDMenu is 965. AvailableTransfer is set explicitly in both
                // branches, so a value from a previous run never stays behind.
                if (App.CurrentProgram.MenusAcceso.Where(a => a.IDMenu == 965).Count() > 0)
                {
                    AvailableTransfer = true;
                }
                else { AvailableTransfer = false; }
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                Prism.Services.Dialogs.DialogParameters parameters = new Prism.Services.Dialogs.DialogParameters();
                parameters.Add("Message", ex.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }
        /// <summary>
        /// Quotes how many points the given money amount costs. Zero or a negative amount does
        /// nothing. Otherwise it resets the panels, fetches the rate and binds the points, then
        /// picks one of three outcomes. Example: with a balance of 1000, a quote of 1200 points
        /// opens the "not enough" dialog, a quote of 800 shows the exchange panel, and a quote of 0
        /// opens the "must be greater than 0" dialog.
        /// </summary>
        public async void ExchangeRateOfMoneyForPoints(double dinero)
        {
            try
            {
                if (dinero > 0)
                {
                    // A previous redemption's code view is rebuilt only when one exists, because
                    // GeneracionCodigoQR dereferences its argument.
                    if (CotizacionRedencion != null)
                    {
                        VisibleQR();
                    }
                    RedencionVisible = false;
                    // These lines write the backing fields directly instead of ColorQR and
                    // ColorBarCode, so no change notification is raised for them here.
                    _qrColor = (Color)App.Current.Resources["PrimaryColor"];
                    _barCodeColor = Color.LightGray;
                    CambioVisible = false;
                    App.Instance.ShowPopupLoading(false);
                    TasaCambio = await DataAccess.DataAccess.GetTasaDeCambioAsync(Helpers.Settings.IdCuenta, 0, dinero);
                    // The quote returned by the call is kept in TasaCambio. CanjePuntosPorDinero
                    // later reads its iValor as the amount to redeem.
                    TasaCambio.valorCalculado = TasaCambio.iValor;                   
                    Binding(TasaCambio);
                    App.Instance.HidePopup();
                    // The balance check comes before the zero check. A quote larger than
                    // SaldoPuntos is therefore reported as insufficient, even though that value is
                    // also greater than zero.
                    if (TasaCambio.puntosCalculados > App.CurrentAccount.SaldoPuntos)
                    {
                        DialogParameters parameters_ = new DialogParameters();
                        parameters_.Add("Message", "No tienes " + TasaCambio.NombrePunto + " suficientes para esta transacción");
                        parameters_.Add("Button", "Aceptar");
                        parameters_.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters_, CloseDialogCallback);
                    }
                    else if (TasaCambio.puntosCalculados > 0)
                    {
                        CambioVisible = true;
                        RedencionVisible = false;
                    }
                    else
                    {
                        DialogParameters parameters = new DialogParameters();
                        parameters.Add("Message", "La cantidad de " + TipoPunto + " a redimit debe ser mayor a 0");
                        parameters.Add("Button", "Aceptar");
                        parameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    }
                }
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                Prism.Services.Dialogs.DialogParameters parameters = new Prism.Services.Dialogs.DialogParameters();
                parameters.Add("Message", ex.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }
        /// <summary>
        /// Copies the quote's point count and names into the bound properties. The writes sit
        /// between the view instance's DesactivarEventosTextChange and ActivarEventosTextChange
        /// calls, so they happen in whatever state that pair sets. Keep new property writes inside
        /// the pair when they need the same treatment. Views.ChangePointsForMoney.Instance must
        /// exist when this runs.
        /// </summary>
        public void Binding(Models.ExchangeRate TasaCambio)
        {
            Views.ChangePointsForMoney.Instance.DesactivarEventosTextChange();
            _Puntos = TasaCambio.puntosCalculados;
            // N0 rounds to a whole number and adds group separators. For example, 1234.6 displays
            // as "1,235" under an English culture, while _Puntos keeps the unrounded value.
            Puntos = TasaCambio.puntosCalculados.ToString("N0");
            TipoPuntos = TasaCambio.NombrePunto;
            TipoMoneda = TasaCambio.nombreMoneda;
            Views.ChangePointsForMoney.Instance.ActivarEventosTextChange();
        }
        /// <summary>
        /// Commands bound by the view. Each one wraps a method of this class and is assigned once
        /// in the constructor.
        /// </summary>
        public Prism.Commands.DelegateCommand OnTappedPuntosDinero { get; set; }
        public Prism.Commands.DelegateCommand OnTappedShareCode { get; set; }
        public Prism.Commands.DelegateCommand OnTappedTransferirPuntos { get; set; }
        public Prism.Commands.DelegateCommand ExhangePointsForMoney { get; set; }
        public Prism.Commands.DelegateCommand ViewQRCommand { get; set; }
        public Prism.Commands.DelegateCommand ViewBarCodeCommand { get; set; }
        /// <summary>
        /// Shows the QR form of the current redemption. It rebuilds the content, highlights the QR
        /// toggle and puts the "GR" frame style and primary icon color on the QR side.
        /// </summary>
        async void VisibleQR()
        {
            GeneracionCodigoQR(CotizacionRedencion);
            ColorQR = (Color)App.Current.Resources["PrimaryColor"];
            ColorBarCode = Color.LightGray;
            StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
            ColorIconQR = (Color)Application.Current.Resources["PrimaryColor"];
            StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
            ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];


        }
        /// <summary>
        /// Pushes the "ScanTransferPoints" page. The navigation result is not inspected.
        /// </summary>
        public async void NavigateTranferirPuntos()
        {
            var result = await _navigationService.NavigateAsync("ScanTransferPoints");
        }
        /// <summary>
        /// Mirror of VisibleQR for the barcode. It must run after GeneracionCodigoBarras, because
        /// that method sets the QR-highlighted colors, which these lines then override.
        /// </summary>
        async void VisibleBarcode()
        {
            GeneracionCodigoBarras(CotizacionRedencion);
            ColorQR = Color.LightGray;
            ColorBarCode = (Color)App.Current.Resources["PrimaryColor"];
            StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
            ColorIconQR = (Color)Application.Current.Resources["ColorQRBarCode"];
            StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
            ColorIconBarCode = (Color)Application.Current.Resources["PrimaryColor"];
        }
        /// <summary>
        /// Parses Dinero as an int and requests a quote. Empty text, decimal text or text outside
        /// the int range makes int.Parse throw, and the catch drops it, so no quote and no dialog
        /// appear. Exceptions raised after the awaits inside the async void call do not reach this
        /// catch, but that method handles its own.
        /// </summary>
        private async void ViewChangePointsForMoney()
        {
            try
            {

                ExchangeRateOfMoneyForPoints(int.Parse(Dinero));
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Redeems the last quote. It needs TasaCambio from ExchangeRateOfMoneyForPoints; without
        /// it, reading iValor throws and the catch shows the exception message. Server errors come
        /// back in Errores, and only the first message is displayed.
        /// </summary>
        async void CanjePuntosPorDinero()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                // CotizacionRedencion is replaced with an empty object before the request. If the
                // call throws, the previous redemption is no longer held.
                CotizacionRedencion = new Models.RedemptionRateOfChange();
                Models.PostRedemptionRateOfChange postRedencion = new Models.PostRedemptionRateOfChange();
                postRedencion.IDCuenta = Helpers.Settings.IdCuenta;
                postRedencion.IDRoleAutenticado = Helpers.Settings.IdRol;
                // Only the integer part is sent. If iValor holds a fraction, for example 150.9,
                // the cast sends 150.
                postRedencion.Monto = (int)TasaCambio.iValor;
                postRedencion.IDCausalTransaccion = 50;
                Models.RedemptionRateOfChange redencion = await DataAccess.DataAccess.GetRedencionPuntosPorDinero(postRedencion);
                CotizacionRedencion = redencion;
                App.Instance.HidePopup();
                if (CotizacionRedencion.Errores != null && CotizacionRedencion.Errores.Count > 0)
                {
                    DialogParameters parameters = new DialogParameters();
                    parameters.Add("Message", CotizacionRedencion.Errores[0].Mensaje);
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                }
                else
                {
                    // The whole redemption is serialized to JSON under
                    // Constants.RecursoLocalQrAlmacenados, and SavePropertiesAsync writes it to
                    // storage, so it can be read back after a restart.
                    Application.Current.Properties[Constants.RecursoLocalQrAlmacenados] = JsonConvert.SerializeObject(CotizacionRedencion);
                    await Application.Current.SavePropertiesAsync();
                    // The panel, text and code updates are queued on the main thread because they
                    // change bound properties and build Xamarin.Forms views.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CambioVisible = false;
                        // The message shows the amount sent in the redemption rather than the
                        // current field text. N0 adds group separators with no decimals,
                        // e.g. 15000 shows as "15,000" under an English culture.
                        string mensajeCanje = "Canjeaste " + Puntos + " " + TipoPuntos + " que te equivalen a " + postRedencion.Monto.ToString("N0") +" "+ TipoMoneda;
                        TextCanjear = mensajeCanje;
                        RedencionVisible = true;
                        CodigoQrB = CotizacionRedencion.CodigoQR;
                        // The balance is truncated to an int before formatting, so 12345.7 shows
                        // as "12,345".
                        NuevoSaldo = ((int)CotizacionRedencion.NuevoSaldo).ToString("N0");

                        GeneracionCodigoQR(CotizacionRedencion);
                        ColorQR = (Color)App.Current.Resources["PrimaryColor"];
                        ColorBarCode = Color.LightGray;
                    });
                }
                App.Instance.HidePopup();
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                Prism.Services.Dialogs.DialogParameters parameters = new Prism.Services.Dialogs.DialogParameters();
                parameters.Add("Message", ex.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }
        /// <summary>
        /// Empty callback passed to ShowDialog. Closing these dialogs triggers no follow-up.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Replaces Title only when the navigation parameters carry a non-null "TitleMenu" value;
        /// otherwise the current title stays. The base handler runs afterwards in both cases.
        /// </summary>
        public override void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {

            if (parameters["TitleMenu"] !=null)
            {
                Title = (string)parameters["TitleMenu"];
            }
            
            base.OnNavigatedTo(parameters);
        }
        /// <summary>
        /// Holds the view currently showing the redemption code. Both generators replace it with a
        /// new ContentView rather than changing the existing one.
        /// </summary>
        private ContentView _ContentQrOrBarcode;
        public ContentView ContentQrOrBarcode
        {
            get
            {
                return _ContentQrOrBarcode;
            }

            set
            {
                SetProperty(ref _ContentQrOrBarcode, value);
            }
        }
        /// <summary>
        /// Highlight color of the QR toggle: PrimaryColor when the QR is selected, LightGray
        /// otherwise. ColorBarCode always gets the opposite value.
        /// </summary>
        private Color _qrColor;
        public Color ColorQR
        {
            get
            {
                return _qrColor;
            }

            set
            {
                SetProperty(ref _qrColor, value);
            }
        }
        private Color _barCodeColor;
        public Color ColorBarCode
        {
            get
            {
                return _barCodeColor;
            }

            set
            {
                SetProperty(ref _barCodeColor, value);
            }
        }
        /// <summary>
        /// Confirmation sentence built after a successful redemption from Puntos, TipoPuntos, the
        /// sent amount and TipoMoneda.
        /// </summary>
        private string _TextCanjear;
        public string TextCanjear
        {
            get
            {
                return _TextCanjear;
            }

            set
            {
                SetProperty(ref _TextCanjear, value);
            }
        }
        /// <summary>
        /// Last quote from ExchangeRateOfMoneyForPoints. CanjePuntosPorDinero reads it as the
        /// amount to redeem.
        /// </summary>
        private NorleTro.Models.ExchangeRate TasaCambio;
        /// <summary>
        /// Latest redemption result. VisibleQR, VisibleBarcode and ShareText read it, and
        /// ExchangeRateOfMoneyForPoints uses a non-null value as the sign that a code was already
        /// issued.
        /// </summary>
        private NorleTro.Models.RedemptionRateOfChange CotizacionRedencion;
        /// <summary>
        /// Unformatted point count from the last quote. Puntos holds the same number as N0 text.
        /// </summary>
        private double _Puntos;
        private string _puntosText;
        public string Puntos
        {
            get
            {
                return _puntosText;
            }

            set
            {
                SetProperty(ref _puntosText, value);
            }
        }
        private string _TipoPuntos;
        public string TipoPuntos
        {
            get
            {
                return _TipoPuntos;
            }

            set
            {
                SetProperty(ref _TipoPuntos, value);
            }
        }
        private string _TipoMoneda;
        public string TipoMoneda
        {
            get
            {
                return _TipoMoneda;
            }

            set
            {
                SetProperty(ref _TipoMoneda, value);
            }
        }
        /// <summary>
        /// Raw text of the money amount. ViewChangePointsForMoney parses it with int.Parse when the
        /// quote command runs.
        /// </summary>
        private string _Dinero;
        public string Dinero
        {
            get
            {
                return _Dinero;
            }

            set
            {
                SetProperty(ref _Dinero, value);
            }
        }
        /// <summary>
        /// Shows the redemption result: the message, the code and the new balance.
        /// ExchangeRateOfMoneyForPoints clears it, and a successful CanjePuntosPorDinero sets it.
        /// </summary>
        private bool _RedencionVisible;
        public bool RedencionVisible
        {
            get
            {
                return _RedencionVisible;
            }

            set
            {
                SetProperty(ref _RedencionVisible, value);
            }
        }
        /// <summary>
        /// Shows the exchange step. It is set only when a quote is greater than zero and within the
        /// balance, and it is cleared again once the redemption succeeds.
        /// </summary>
        private bool _CambioVisible;
        public bool CambioVisible
        {
            get
            {
                return _CambioVisible;
            }

            set
            {
                SetProperty(ref _CambioVisible, value);
            }
        }
        /// <summary>
        /// Decided in Inicializar from the program's access menus.
        /// </summary>
        private bool _AvailableTransfer;
        public bool AvailableTransfer
        {
            get
            {
                return _AvailableTransfer;
            }

            set
            {
                SetProperty(ref _AvailableTransfer, value);
            }
        }
        /// <summary>
        /// Balance after the redemption, formatted as text with N0.
        /// </summary>
        private string _NuevoSaldo;
        public string NuevoSaldo
        {
            get
            {
                return _NuevoSaldo;
            }

            set
            {
                SetProperty(ref _NuevoSaldo, value);
            }
        }
        /// <summary>
        /// Plain text of the issued code. It is the same value that the QR and barcode views
        /// encode.
        /// </summary>
        private string _CodigoQrB;
        public string CodigoQrB
        {
            get
            {
                return _CodigoQrB;
            }

            set
            {
                SetProperty(ref _CodigoQrB, value);
            }
        }
        private int _heightWidget1;
        public int HeightWidget1
        {
            get
            {
                return _heightWidget1;
            }

            set
            {
                SetProperty(ref _heightWidget1, value);
            }
        }
        /// <summary>
        /// Page title. OnNavigatedTo sets it from the "TitleMenu" navigation parameter.
        /// </summary>
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }

            set
            {
                SetProperty(ref _Title, value);
            }
        }


    }
}
