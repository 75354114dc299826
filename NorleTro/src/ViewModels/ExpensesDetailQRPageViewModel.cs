/*
 * Drives the detail page for one redemption order: it shows the order's code as a QR or a barcode,
 * lets the user share the code, and returns to the catalog. On navigation, the incoming
 * "OrderSelected" order supplies the code, which is passed to the page's static Instance for
 * drawing. Each toggle command queues one main-thread update. That update asks the page instance
 * to load the other code form and swaps the colors, frame styles and icon colors of the two tabs.
 * ColorQR and ColorBarCode act as the state that records which form is showing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmHelpers;
using NorleTro.Controls;
using NorleTro.Models.Custom;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using NorleTro.Helpers;
using Xamarin.Essentials;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.DataAccess;

namespace NorleTro.ViewModels
{
    internal class ExpensesDetailQRPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// OnNavigatedTo sets these two flags as opposites; before it runs, both are false.
        /// </summary>
        private bool _RedencionVisible;
        private bool _RedencionNoVisible;
        private string _CodigoQrB;
        /// <summary>
        /// Start in the QR-active look: the QR frame uses FrameBarCodeQRGR with a PrimaryColor
        /// icon, and the barcode frame uses FrameBarCodeQRPC with a ColorQRBarCode icon. The
        /// toggles swap these pairs. Field initializers run before the constructor, so the
        /// application resources must be loaded when this view model is created.
        /// </summary>
        private Style _StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"]; //StyleFrameQR
        private Style _StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"]; //StyleFrameBarCode
        private Color _ColorIconQR = (Color)Application.Current.Resources["PrimaryColor"]; //ColorIconQR
        private Color _ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"]; //ColorIconBarCode
        private Color _qrColor;
        private Color _barCodeColor;
        private ContentView _ContentQrOrBarcode;

        public ExpensesDetailQRPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            ViewQRCommand = new DelegateCommand(VisibleQR);
            ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
            ToCatalogo = new DelegateCommand(Continue);
            OnTappedShareCode = new DelegateCommand(ShareQrCode);

            // PrimaryColor on ColorQR with LightGray on ColorBarCode marks the QR form as active;
            // VisibleQR and VisibleBarcode compare against exactly these values.
            ColorQR = (Color)Application.Current.Resources["PrimaryColor"];
            ColorBarCode = Color.LightGray;
        }

        public string Title { get; set; }
        public PedidoPremio OrderSelected { get; set; }

        public bool RedencionVisible
        {
            get => _RedencionVisible;
            set => SetProperty(ref _RedencionVisible, value);
        }

        public bool RedencionNoVisible
        {
            get => _RedencionNoVisible;
            set => SetProperty(ref _RedencionNoVisible, value);
        }

        //commands
        public DelegateCommand ViewQRCommand { get; set; }
        public DelegateCommand ViewBarCodeCommand { get; set; }
        public DelegateCommand ToCatalogo { get; set; }
        public DelegateCommand OnTappedShareCode { get; set; }
        public string CodigoQrB
        {
            get => _CodigoQrB;
            set => SetProperty(ref _CodigoQrB, value);
        }
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Without an "OrderSelected" entry nothing is loaded and both flags stay false. A
                // null CodigoQR throws at ToString after CodigoQrB is already set, and ends in the
                // catch.
                if (parameters["OrderSelected"] != null)
                {
                    OrderSelected = (PedidoPremio)parameters["OrderSelected"];
                    CodigoQrB = OrderSelected.CodigoQR;
                    // Drawing goes through the page's static Instance rather than a binding, so
                    // that page must already have set Instance.
                    NorleTro.Views.ExpensesDetailQRPage.Instance.inicializar(OrderSelected.CodigoQR.ToString());
                    RedencionVisible = true;
                    RedencionNoVisible = !RedencionVisible;
                }
            }
            catch (Exception x)
            {
                // Errors are only written to the console, and any open loading popup is closed.
                Console.WriteLine(x);
                App.Instance.HidePopup();
            }
        }

        public Color ColorQR
        {
            get => _qrColor;
            set => SetProperty(ref _qrColor, value);
        }

        public Color ColorBarCode
        {
            get => _barCodeColor;
            set => SetProperty(ref _barCodeColor, value);
        }

        public ContentView ContentQrOrBarcode
        {
            get => _ContentQrOrBarcode;
            set => SetProperty(ref _ContentQrOrBarcode, value);
        }

        //StyleFrameQR
        public Style StyleFrameQR
        {
            get => _StyleFrameQR;
            set => SetProperty(ref _StyleFrameQR, value);
        }

        //StyleFrameBarCode
        public Style StyleFrameBarCode
        {
            get => _StyleFrameBarCode;
            set => SetProperty(ref _StyleFrameBarCode, value);
        }
        //ColorIconQR
        public Color ColorIconQR
        {
            get => _ColorIconQR;
            set => SetProperty(ref _ColorIconQR, value);
        }
        //ColorIconBarCode 
        public Color ColorIconBarCode
        {
            get => _ColorIconBarCode;
            set => SetProperty(ref _ColorIconBarCode, value);
        }
        private async void VisibleQR()
        {
            try
            {
                //valores por defecto de los comandos
                ViewQRCommand = null;
                ViewBarCodeCommand = null;

                // The UI work is queued and not awaited, so execution goes straight to the 1500 ms
                // delay. The commands are recreated when the delay ends, whether or not the queued
                // work has finished.
                Device.BeginInvokeOnMainThread(
                   () => {
                       App.Instance.ShowPopupLoading();

                       // Acts only while the barcode form is active. In the starting state ColorQR
                       // is PrimaryColor, so the first test fails and tapping QR only flashes the
                       // popup. After VisibleBarcode, ColorQR is LightGray and ColorBarCode is
                       // PrimaryColor, so both tests pass and the view switches back.
                       if (ColorQR != (Color)Application.Current.Resources["PrimaryColor"] && ColorBarCode != Color.LightGray)
                       {
                           // The load is started but not awaited, and its empty continuation
                           // ignores the outcome, so the color and style swap below happens at
                           // once.
                           NorleTro.Views.ExpensesDetailQRPage.Instance.CargarCodigoQr().ContinueWith(async (task) => { });

                           ColorQR = (Color)Application.Current.Resources["PrimaryColor"];
                           ColorBarCode = Color.LightGray;

                           StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"]; //StyleFrameQR
                           ColorIconQR = (Color)Application.Current.Resources["PrimaryColor"];

                           StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"]; //StyleFrameBarCode
                           ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];
                       }

                       App.Instance.HidePopup();
                   });
                await Task.Delay(1500);

                ViewQRCommand = new DelegateCommand(VisibleQR);
                ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
            }
            catch
            {
            }
        }

        private async void VisibleBarcode()
        {
            try
            {
                //valores por defecto de los comandos
                ViewQRCommand = null;
                ViewBarCodeCommand = null;

                Device.BeginInvokeOnMainThread(
                   () => {
                       App.Instance.ShowPopupLoading();

                       // Mirror of VisibleQR: acts only while the QR form is active, then gives
                       // the barcode tab PrimaryColor and the GR frame style and dims the QR tab.
                       if (ColorQR != Color.LightGray && ColorBarCode != (Color)Application.Current.Resources["PrimaryColor"])
                       {
                           NorleTro.Views.ExpensesDetailQRPage.Instance.CargarCodigoBarras().ContinueWith(async (task) => { });

                           ColorQR = Color.LightGray;
                           ColorBarCode = (Color)Application.Current.Resources["PrimaryColor"];

                           StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRPC"]; //StyleFrameQR
                           ColorIconQR = (Color)Application.Current.Resources["ColorQRBarCode"];

                           StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRGR"]; //StyleFrameBarCode
                           ColorIconBarCode = (Color)Application.Current.Resources["PrimaryColor"];
                       }

                       App.Instance.HidePopup();
                   });
                await Task.Delay(1500);
                ViewQRCommand = new DelegateCommand(VisibleQR);
                ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Logs a "share" analytics event with the current account ID, then opens the
        /// Xamarin.Essentials share sheet with the order's code as plain text.
        /// </summary>
        public async void ShareQrCode()
        {
            GasCall.Track_Event("share", new Dictionary<string, string>
            {
                { "kParameterContentType", "compartir" },
                { "ParameterTarget", "codigo_pedido" },
                { "ParameterLocation", "general" },
                { "ParameterType", "button" },
                { "ParameterText", "compartir" },
                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },

            });

            await Share.RequestAsync(new ShareTextRequest
            {
                Text = OrderSelected.CodigoQR
            });
        }

        /// <summary>
        /// Bound as ToCatalogo; leaves the page through App.Instance.ClearNavigationToCatalogo.
        /// </summary>
        public void Continue()
        {
            App.Instance.ClearNavigationToCatalogo();
        }

    }

}
