/*
 * Backs a page that shows the current account's Uuid as either a QR code or a barcode and lets the
 * user share it. The constructor starts in the QR state: both code properties hold the Uuid, the
 * QR colour comes from the ColorQRBarCode resource and the barcode colour is light gray. The two
 * view commands call back into QRAccountPage.Instance to redraw the code, then set colours and
 * frame styles so the selected tab looks active. ShareQrCode logs an analytics event and opens the
 * system share sheet.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    class QRAccountPageViewModel : ViewModelBase
    {
        private Color _qrColor;
        private Color _barCodeColor;
        private bool _barcodeVisible;
        private bool _qrVisible;
        private string _codeQr;
        private string _CodigoQrB;
        /// <summary>
        /// The frame styles and icon colours start with the values that VisibleQR applies, so the
        /// first render matches the QR state without running a command.
        /// </summary>
        private Style _StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
        private Style _StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
        private Color _ColorIconQR = (Color)Application.Current.Resources["ColorQRBarCode"];
        private Color _ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];
        private string _accountId;

        public DelegateCommand OnTappedShareCode { get; set; }

        public DelegateCommand ViewQRCommand { get; set; }

        public DelegateCommand ViewBarCodeCommand { get; set; }
        /// <summary>
        /// VisibleQR and VisibleBarcode read ColorQR and ColorBarCode to tell which code is
        /// showing, so these two colours act as the page's mode flag as well as its tab colours.
        /// </summary>
        public Color ColorQR
        {
            get => _qrColor;
            set => SetProperty(ref _qrColor, value);
        }
        public string CodeQr
        {
            get => _codeQr;
            set => SetProperty(ref _codeQr, value);
        }
        public Color ColorBarCode
        {
            get => _barCodeColor;
            set => SetProperty(ref _barCodeColor, value);
        }
        public Style StyleFrameQR
        {
            get => _StyleFrameQR;
            set => SetProperty(ref _StyleFrameQR, value);
        }
        public Style StyleFrameBarCode
        {
            get => _StyleFrameBarCode;
            set => SetProperty(ref _StyleFrameBarCode, value);
        }
        public Color ColorIconQR
        {
            get => _ColorIconQR;
            set => SetProperty(ref _ColorIconQR, value);
        }
        public Color ColorIconBarCode
        {
            get => _ColorIconBarCode;
            set => SetProperty(ref _ColorIconBarCode, value);
        }

        public string CodigoQrB
        {
            get { return _CodigoQrB; }
            set { SetProperty(ref _CodigoQrB, value); }
        }

        public string AccountId
        {
            get { return _accountId; }
            set { SetProperty(ref _accountId, value); }
        }

        /// <summary>
        /// Reads App.CurrentAccount directly, so an account must be loaded before this view model
        /// is built; both services are accepted but not stored.
        /// </summary>
        public QRAccountPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            ViewQRCommand = new DelegateCommand(VisibleQR);
            ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
            OnTappedShareCode = new DelegateCommand(ShareQrCode);
            CodeQr = App.CurrentAccount.Uuid;
            ColorBarCode = Color.LightGray;
            _barcodeVisible = false;
            _qrVisible = true;
            CodigoQrB = App.CurrentAccount.Uuid;
            // The backing fields are written here instead of the properties, so no change
            // notification is raised for these two colours while the object is being built.
            _qrColor = (Color)Prism.PrismApplicationBase.Current.Resources["ColorQRBarCode"];
            _barCodeColor = Color.LightGray;
        }

        /// <summary>
        /// Both command properties are plain auto-properties, so setting them to null raises no
        /// change notification for bindings.
        /// </summary>
        private async void VisibleQR()
        {
            ViewQRCommand = null;
            ViewBarCodeCommand = null;
            // The UI update is queued on the main thread, because it touches the page instance and
            // bound properties.
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Instance.ShowPopupLoading(false);
                // This runs only when neither colour matches the QR state that the constructor
                // set, for example after VisibleBarcode has set ColorQR to light gray; with the
                // starting colours a tap is ignored apart from the loading popup.
                if (ColorQR != (Color)Prism.PrismApplicationBase.Current.Resources["ColorQRBarCode"] && ColorBarCode != Color.LightGray)
                {
                    QRAccountPage.Instance.CargarCodigoQr();
                    ColorQR = (Color)Application.Current.Resources["ColorQRBarCode"];
                    ColorBarCode = Color.LightGray;
                    StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
                    ColorIconQR = (Color)Application.Current.Resources["ColorQRBarCode"];
                    StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
                    ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];
                }
                App.Instance.HidePopup();
            });
        }

        private async void VisibleBarcode()
        {
            ViewQRCommand = null;
            ViewBarCodeCommand = null;
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Instance.ShowPopupLoading(false);
                // With the starting colours (ColorQR from the resource, ColorBarCode light gray)
                // this is true and the barcode loads. Afterwards ColorQR is light gray, so another
                // tap skips the reload.
                if (ColorQR != Color.LightGray && ColorBarCode != (Color)Prism.PrismApplicationBase.Current.Resources["PrimaryColor"])
                {
                    QRAccountPage.Instance.CargarCodigoBarras();
                    ColorQR = Color.LightGray;
                    ColorBarCode = (Color)Prism.PrismApplicationBase.Current.Resources["TextColorWhite"];
                    StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
                    ColorIconQR = (Color)Application.Current.Resources["ColorQRBarCode"];
                    StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
                    ColorIconBarCode = (Color)Application.Current.Resources["PrimaryColor"];
                }
                App.Instance.HidePopup();
            });
            // These run right after the lambda is queued, so new command instances may be assigned
            // before the queued UI update has run.
            ViewQRCommand = new DelegateCommand(VisibleQR);
            ViewBarCodeCommand = new DelegateCommand(VisibleBarcode);
        }


        /// <summary>
        /// The event is tracked first, then the Uuid goes to the share sheet as plain text. Any
        /// exception from either step is caught and dropped, so nothing is shown to the user.
        /// </summary>
        public async void ShareQrCode()
        {
            try
            {
                GasCall.Track_Event("share", new Dictionary<string, string>()
                {
                    {"ParameterTarget", "mi_codigo_qr"},
                    {"ParameterLocation", "general"},
                    {"ParameterType", "button"},
                    {"ParameterText", "compartir_mi_codigo"},
                    {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()},
                });
                await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                {
                    Text = App.CurrentAccount.Uuid
                });

            }
            catch (Exception exception)
            {
                
            }
           
        }
    }
}
