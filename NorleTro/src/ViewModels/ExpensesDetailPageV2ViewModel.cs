/*
 * A Prism view model for one order's detail screen. On navigation it receives a PedidoPremio under
 * the "OrderSelected" key and copies its fields into bindable properties through inicializar. It
 * then stores the QR code value and hands that value to the page's static Instance. Each property
 * raises change notification through SetProperty, so the view updates as inicializar assigns them.
 * The constructor binds the commands for going back, opening the prize image, opening the QR page,
 * saving the QR code as a PNG after a storage permission check, and reopening payment in the
 * browser. Every command except CloseCommand reads OrderSelected or IDTransaccion, so
 * OnNavigatedTo must have filled them first.
 */
using System;
using System.Collections.Generic;
using Plugin.AudioRecorder;
using NorleTro.Services;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Prism.Services.Dialogs;
using QRCoder;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace NorleTro.ViewModels
{
    public class ExpensesDetailPageV2ViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Shows the generic "PopUp_MensajeGenerico" dialog, with a message, button text and SVG
        /// icon passed as dialog parameters.
        /// </summary>
        private readonly IDialogService _PopUpService;
        public string Title { get; set; }
        public PedidoPremio OrderSelected { get; set; }
        public ObservableRangeCollection<Price> Prices { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand OnClickImage { get; set; }
        public DelegateCommand ReintentarPagoCommand { get; set; }

        public List<Price> ArrPrices { get; set; }
        /// <summary>
        /// All commands are created here, including NavigateToQrCode and DescargarImagen, which are
        /// declared further down. A command bound before construction finishes would therefore be
        /// null.
        /// </summary>
        public ExpensesDetailPageV2ViewModel(INavigationService navigationService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            Title = $"Detalle del pedido ";
            NavigateToQrCode = new DelegateCommand(NavigateToAccount);
            Prices = new ObservableRangeCollection<Price>();
            CloseCommand = new DelegateCommand(Close);
            OnClickImage = new DelegateCommand(OpenImage);
            ReintentarPagoCommand = new DelegateCommand(ReintentarPagoMixtoAsync);
            DescargarImagen = new DelegateCommand(UnloadImage);
        }
        /// <summary>
        /// Set by inicializar to true only when the order's IDEstado equals 2, so the retry-payment
        /// button is hidden for any other status.
        /// </summary>
        private bool _reintentarPagoVisible;
        public bool ReintentarPagoVisible
        {
            get { return _reintentarPagoVisible; }
            set { SetProperty(ref _reintentarPagoVisible, value); }
        }

        /// <summary>
        /// Sends a select_content analytics event and then opens the configured payment redirect
        /// URL in the system browser through Xamarin.Essentials. IDTransaccion must already hold
        /// the order id, because it is dereferenced for the event payload. For an order id of 512,
        /// the text "?idPedido=512" is appended to the base URL.
        /// </summary>
        async void ReintentarPagoMixtoAsync()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>
            { 
                { "ParameterTarget", "mis_pedidos" },
                { "ParameterLocation", "media" },
                { "ParameterType", "btn" },
                { "ParameterText", "reintentar_pago" },
                { "kParameterItemID", IDTransaccion.ToString() },
                { "kParameterAccount",App.CurrentAccount.IDCuenta.ToString() }
            });
            await Browser.OpenAsync(App.CurrentConfigPayment.redirecionAppUrl + "?idPedido=" + IDTransaccion);
        }

        /// <summary>
        /// Copies the selected order into bindable properties. OrderSelected must not be null. A
        /// missing FechaEntrega or FechaDespacho becomes DateTime.MinValue. The caller catches any
        /// exception and the later fields stay unset.
        /// </summary>
        public void inicializar()
        {
            Observaciones = OrderSelected.Observaciones;
            // String concatenation turns a null Direccion into plain "Direccion: " rather than
            // throwing.
            Direccion = "Direccion: "+OrderSelected.Direccion;
            ReintentarPagoVisible = OrderSelected.IDEstado == 2;
            // FechaEntrega and FechaDespacho fall back to DateTime.MinValue; the matching
            // IsVisible flags copied below decide whether the view shows them.
            FechaEntrega = OrderSelected.FechaEntrega.HasValue ? OrderSelected.FechaEntrega.Value : DateTime.MinValue;
            FechaDespacho = OrderSelected.FechaDespacho.HasValue ? OrderSelected.FechaDespacho.Value : DateTime.MinValue;
            IDTransaccion = OrderSelected.IDPedido.ToString();
            Fecha = OrderSelected.TxtFecha;
            Cantidad = OrderSelected.Cantidad.ToString();
            PuntosRedimidos = OrderSelected.PuntosRedimidos.ToString();
            Nombre = OrderSelected.Nombre;
            // The "N0" format adds group separators and drops decimals, so 1500 becomes "1,500"
            // under an English culture; the separator depends on the current culture.
            PuntosXUnidad = OrderSelected.PuntosXUnidad.ToString("N0");
            Unidad = string.Format("{0:C}", PuntosXUnidad);
            Punto = App.TipoPunto;
            IsVisibleFechaEntrega = OrderSelected.IsVisibleFechaEntrega;
            IsVisibleFechaDespacho = OrderSelected.IsVisibleFechaDespacho;
            ImagenPremio = OrderSelected.ImagenPremio;
            IsVisibleValorDinero = OrderSelected.IsVisibleValorDinero;
            ValorEnDinero = OrderSelected.ValorEnDinero;
            OperadorEnvio = OrderSelected.OperadorEnvio;
            NroGuia = OrderSelected.NroGuia;
            Estado = "Estado: " +  OrderSelected.Estado;
            IsVisibleFechaEstado = OrderSelected.IsVisibleFechaEstado;
            FechaEstado = OrderSelected.DateFechaEstado.HasValue ? OrderSelected.DateFechaEstado.Value : DateTime.MinValue;
            // Repeats the status text and appends the status date, which is DateTime.MinValue when
            // DateFechaEstado is missing.
            CompleteEstado = "Estado: " +  OrderSelected.Estado + "  " + (OrderSelected.DateFechaEstado.HasValue ? OrderSelected.DateFechaEstado.Value : DateTime.MinValue).ToString("dd MMM yyyy HH:mm tt");
            
            // Delivery details are hidden only for the program whose IdPrograma is 40 and are
            // shown for every other program.
            if (App.CurrentProgram.IdPrograma != 40)
                VisibleDatosEnvio = true;
            else
                VisibleDatosEnvio = false;
        }

        private void Close()
        {
            // The returned navigation task is not awaited, so Close returns before the page is
            // popped.
            _navigationService.GoBackAsync();
        }

        public DelegateCommand NavigateToQrCode { get; set; }

        /// <summary>
        /// Logs a GenerateQR event, then opens ExpensesDetailQRPage and passes the current order
        /// under the same "OrderSelected" key this page receives. OrderSelected, its Nombre and its
        /// CodigoQR must be non-null, because all three are dereferenced for the event.
        /// </summary>
        private void NavigateToAccount()
        {
            GasCall.Track_Event("GenerateQR", new Dictionary<string, string>
            {
                { "ParameterTarget", "detalle_pedido" },
                { "ParameterLocation", "cabecera" },
                { "ParameterType", "button" },
                { "ParameterText", OrderSelected.Nombre.ToString() },
                { "ParameterValueQr", OrderSelected.CodigoQR.ToString() },
                { "kParameterAccount",App.CurrentAccount.IDCuenta.ToString() }
            });
            var navigationParams = new NavigationParameters { { "OrderSelected", OrderSelected }};
            _navigationService.NavigateAsync("ExpensesDetailQRPage", navigationParams);
        }
        /// <summary>
        /// Nothing is cleared on leaving, so the bound values remain when the user returns from the
        /// QR or image page.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        /// <summary>
        /// Both blocks test the same parameter, so both run or neither runs. When the parameter is
        /// null, the page keeps whatever values it held before.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters["OrderSelected"] != null)
                {
                    OrderSelected = (PedidoPremio)parameters["OrderSelected"];

                    // If this throws, for example on a null App.CurrentProgram, the second block is skipped and
                    // the catch only logs the error and hides the popup.
                    inicializar();
                }
                if (parameters["OrderSelected"] != null)
                {
                    OrderSelected = (PedidoPremio)parameters["OrderSelected"];
                    CodigoQrB = OrderSelected.CodigoQR;
                    // Passes the QR text to the page through its static Instance, so the page must
                    // already exist when this view model is navigated to.
                    ExpensesDetailPageV2.Instance.inicializar(OrderSelected.CodigoQR.ToString());
                    // RedencionVisible is always true after this block and RedencionNoVisible is
                    // its negation, so it is always false.
                    RedencionVisible = true;
                    RedencionNoVisible = !RedencionVisible;
                }
            }
            catch (Exception e)
            {
                // Errors are only written to the console, and the page stays open with whatever
                // fields were set before the failure.
                System.Console.WriteLine(e);
                // Dismisses the app-level popup so the user is not left behind it after a failure.
                App.Instance.HidePopup();
            }
        }

        private string _CodigoQrB;
        /// <summary>
        /// Holds the QR text copied from OrderSelected.CodigoQR in the second block of
        /// OnNavigatedTo.
        /// </summary>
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

        /// <summary>
        /// Receives App.TipoPunto, the point-type label shown next to point amounts.
        /// </summary>
        private string _Punto;
        public string Punto
        {
            get
            {
                return _Punto;
            }

            set
            {
                SetProperty(ref _Punto, value);
            }
        }


        private bool _IsVisibleFechaEstado;
        public bool IsVisibleFechaEstado
        {
            get
            {
                return _IsVisibleFechaEstado;
            }

            set
            {
                SetProperty(ref _IsVisibleFechaEstado, value);
            }
        }

        /// <summary>
        /// Holds DateTime.MinValue when the order has no DateFechaEstado, and IsVisibleFechaEstado
        /// decides whether the view shows it.
        /// </summary>
        private DateTime _FechaEstado;
        public DateTime FechaEstado
        {
            get
            {
                return _FechaEstado;
            }

            set
            {
                SetProperty(ref _FechaEstado, value);
            }
        }

        /// <summary>
        /// RedencionVisible and RedencionNoVisible are kept as opposites so the view can bind two
        /// sections without a converter.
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

        private bool _RedencionNoVisible;
        public bool RedencionNoVisible
        {
            get
            {
                return _RedencionNoVisible;
            }

            set
            {
                SetProperty(ref _RedencionNoVisible, value);
            }
        }

        private bool _VisibleDatosEnvio;
        public bool VisibleDatosEnvio
        {
            get
            {
                return _VisibleDatosEnvio;
            }

            set
            {
                SetProperty(ref _VisibleDatosEnvio, value);
            }
        }

        private bool _IsVisibleValorDinero;
        public bool IsVisibleValorDinero
        {
            get
            {
                return _IsVisibleValorDinero;
            }

            set
            {
                SetProperty(ref _IsVisibleValorDinero, value);
            }
        }

        /// <summary>
        /// Shown only when IsVisibleValorDinero, copied from the order, is true.
        /// </summary>
        private Double _ValorEnDinero;
        public double ValorEnDinero
        {
            get
            {
                return _ValorEnDinero;
            }

            set
            {
                SetProperty(ref _ValorEnDinero, value);
            }
        }

        private string _Observaciones;
        public string Observaciones
        {
            get
            {
                return _Observaciones;
            }

            set
            {
                SetProperty(ref _Observaciones, value);
            }
        }
        private string _NroGuia;
        public string NroGuia
        {
            get
            {
                return _NroGuia;
            }

            set
            {
                SetProperty(ref _NroGuia, value);
            }
        }
        private string _OperadorEnvio;
        public string OperadorEnvio
        {
            get
            {
                return _OperadorEnvio;
            }

            set
            {
                SetProperty(ref _OperadorEnvio, value);
            }
        }
        private string _Direccion;
        public string Direccion
        {
            get
            {
                return _Direccion;
            }

            set
            {
                SetProperty(ref _Direccion, value);
            }
        }
        private string _CompleteEstado;
        public string CompleteEstado
        {
            get
            {
                return _CompleteEstado;
            }

            set
            {
                SetProperty(ref _CompleteEstado, value);
            }
        }
        private string _Estado;
        public string Estado
        {
            get
            {
                return _Estado;
            }

            set
            {
                SetProperty(ref _Estado, value);
            }
        }
        private DateTime _FechaEntrega;
        public DateTime FechaEntrega
        {
            get
            {
                return _FechaEntrega;
            }

            set
            {
                SetProperty(ref _FechaEntrega, value);
            }
        }

        private DateTime _FechaDespacho;
        public DateTime FechaDespacho
        {
            get
            {
                return _FechaDespacho;
            }

            set
            {
                SetProperty(ref _FechaDespacho, value);
            }
        }
        /// <summary>
        /// Order id as text, taken from IDPedido; the retry-payment command uses it both for
        /// analytics and in the browser URL.
        /// </summary>
        private string _IDTransaccion;
        public string IDTransaccion
        {
            get
            {
                return _IDTransaccion;
            }

            set
            {
                SetProperty(ref _IDTransaccion, value);
            }
        }

        private string _Fecha;
        public string Fecha
        {
            get
            {
                return _Fecha;
            }

            set
            {
                SetProperty(ref _Fecha, value);
            }
        }

        private string _Cantidad;
        public string Cantidad
        {
            get
            {
                return _Cantidad;
            }

            set
            {
                SetProperty(ref _Cantidad, value);
            }
        }

        private string _PuntosRedimidos;
        public string PuntosRedimidos
        {
            get
            {
                return _PuntosRedimidos;
            }

            set
            {
                SetProperty(ref _PuntosRedimidos, value);
            }
        }

        private string _Nombre;
        public string Nombre
        {
            get
            {
                return _Nombre;
            }

            set
            {
                SetProperty(ref _Nombre, value);
            }
        }

        /// <summary>
        /// Already formatted text from inicializar, not a number, so bindings receive it exactly as
        /// formatted there.
        /// </summary>
        private string _PuntosXUnidad;
        public string PuntosXUnidad
        {
            get
            {
                return _PuntosXUnidad;
            }

            set
            {
                SetProperty(ref _PuntosXUnidad, value);
            }
        }

        private string _Unidad;
        public string Unidad
        {
            get
            {
                return _Unidad;
            }

            set
            {
                SetProperty(ref _Unidad, value);
            }
        }

        /// <summary>
        /// Image reference for the prize; OpenImage passes OrderSelected.ImagenPremio directly
        /// rather than this copy.
        /// </summary>
        private string _ImagenPremio;
        public string ImagenPremio
        {
            get
            {
                return _ImagenPremio;
            }

            set
            {
                SetProperty(ref _ImagenPremio, value);
            }
        }

        private bool _IsVisibleFechaDespacho;
        public bool IsVisibleFechaDespacho
        {
            get
            {
                return _IsVisibleFechaDespacho;
            }

            set
            {
                SetProperty(ref _IsVisibleFechaDespacho, value);
            }
        }

        private bool _IsVisibleFechaEntrega;
        public bool IsVisibleFechaEntrega
        {
            get
            {
                return _IsVisibleFechaEntrega;
            }

            set
            {
                SetProperty(ref _IsVisibleFechaEntrega, value);
            }
        }
        /// <summary>
        /// Encodes OrderSelected.CodigoQR with QRCoder at error correction level L, the lowest, and
        /// renders it as PNG bytes at 20 pixels per module. A version 1 code has 21 modules, and
        /// QRCoder adds a four-module quiet zone on each side by default, so the image is 29 × 20 =
        /// 580 pixels per side.
        /// </summary>
        private byte[] GetQrImageAsBytes()
        {
            Guid miGuid = Guid.NewGuid();
            string token = miGuid.ToString();
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(OrderSelected.CodigoQR.ToString(), QRCodeGenerator.ECCLevel.L);
            PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);

            return qrCode.GetGraphic(20);
        }
        public DelegateCommand DescargarImagen { get; set; }
        /// <summary>
        /// Checks the storage permission and requests it when it is not granted. It then shows a
        /// rationale dialog if the platform asks for one, and saves the QR PNG only when the final
        /// status is Granted.
        /// </summary>
        public async void UnloadImage()
        {
            try
            {
                var statusStorage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (statusStorage != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    // The request returns a dictionary keyed by permission, and the refreshed
                    // Storage entry replaces the earlier status before the save check.
                    statusStorage = results[Permission.Storage];
                }
                // On Android this is typically true after an earlier refusal, so the user sees why
                // the permission is needed.
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", new DialogParameters()
                    {
                        { "Message",  $"Es requerido los permisos para continuar" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    }, CloseDialogCallback);
                }
                if (statusStorage == PermissionStatus.Granted)
                {
                    // IFileService is resolved through Xamarin.Forms DependencyService, so each
                    // platform project must register an implementation. "CodigoQR_" is passed as
                    // the file name prefix.
                    DependencyService.Get<IFileService>().SavePicture("CodigoQR_", GetQrImageAsBytes());
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", new DialogParameters()
                    {
                        { "Message",  $"Se descargo correctamente el Codigo QR" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGUploadSuccess.svg" }
                    }, CloseDialogCallback);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Shared by both dialogs; closing a dialog triggers no further action.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Opens Image_ProductBenefit with the prize image and a fixed title. The third argument,
        /// true, asks Prism for modal navigation.
        /// </summary>
        public async void OpenImage()
        {
            try
            {
                var navigationParams = new NavigationParameters { { "Image", OrderSelected.ImagenPremio }, { "Title", "Detalle imagen" }
                 };
                await _navigationService.NavigateAsync("Image_ProductBenefit", navigationParams, true);
            }
            catch (Exception)
            {
            }

        }
    }
}
