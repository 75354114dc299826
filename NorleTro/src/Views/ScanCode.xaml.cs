/*
 * Runs a camera page that decodes QR and EAN-13 codes with ZXing, sends each decoded text to an
 * authorization REST call and shows the returned text in an alert. SendCode can send a typed code
 * through the same request. Both constructors run StartZxing, which builds the scanner view,
 * places it in MainStack and finds the page id sent with each request. Analysis is paused while a
 * request or alert is pending and resumed once the alert is closed. The camera starts and stops as
 * the page appears and disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Rest;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanCode : ContentPage
    {
        /// <summary>
        /// Page id of the current program's access menu whose IDMenu is 944, or 0 when there is no
        /// such menu; it is sent with every authorization request.
        /// </summary>
        public int IdPagina;
        /// <summary>
        /// Each construction of this page overwrites this with the newest page.
        /// </summary>
        public static ScanCode instance;
        private ZXingScannerView zxing;
        private ZXingDefaultOverlay overlay;

        public ScanCode(string title)
        {
            try
            {
                Title = title;
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                StartZxing();
                // Subscribed after StartZxing because zxing is created there; if StartZxing
                // throws, this line is skipped and the exception is only logged.
                zxing.OnScanResult += Zxing_OnScanResult;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public ScanCode()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, "");
                StartZxing();
                zxing.OnScanResult += Zxing_OnScanResult;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void StartZxing()
        {
            var options = new MobileBarcodeScanningOptions();
            instance = this;
            options.PossibleFormats = new List<ZXing.BarcodeFormat>()
            {
                ZXing.BarcodeFormat.QR_CODE,
                ZXing.BarcodeFormat.EAN_13
            };

            // Slower, more thorough decoding of each frame.
            options.TryHarder = true;
            MenusAcceso pagina =
                    App.CurrentProgram.MenusAcceso
                        .FirstOrDefault(p => p.IDMenu == 944);
            IdPagina = pagina != null ? pagina.IDPagina : 0;

            zxing = new ZXingScannerView
            {
                AutomationId = "zxingScannerView",
                HorizontalOptions = Device.RuntimePlatform == Device.iOS ? LayoutOptions.CenterAndExpand : LayoutOptions.FillAndExpand,
                VerticalOptions = Device.RuntimePlatform == Device.iOS ? LayoutOptions.CenterAndExpand : LayoutOptions.FillAndExpand,
                Options = options
            };

            overlay = new ZXingDefaultOverlay
            {
                TopText = "Hold your phone up to the barcode",
                BottomText = "Scanning will happen automatically",
                ShowFlashButton = zxing.HasTorch,
                AutomationId = "zxingDefaultOverlay",
            };
            overlay.FlashButtonClicked += (sender, e) =>
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };
            MainStack.Children.Add(zxing);
            zxing.IsScanning = true;
        }

        public async void SendCode(string Code)
        {
            try
            {
                // Trimming before the length check drops codes made only of whitespace; a null
                // Code throws and is only logged.
                Code = Code.Trim();

                if (Code.Length == 0) return;

                var query = await DataAccess.DataAccess.AutorizadorCodigoRest(new AutorizadorCodigoPost
                {
                    Codigo = Code,
                    IDPrograma = App.CurrentProgram.IdPrograma,
                    IDCuenta = Settings.IdCuenta,
                    IDTipoEquipoOrigen = Constants.EquipoOrigen,
                    IDPagina = IdPagina,
                });

                // The alert must run on the main thread; analysis stays off while it is open, so
                // no new scan results arrive until OK is tapped.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    zxing.IsAnalyzing = false;
                    await DisplayAlert(string.Empty, query, "OK");
                    zxing.IsAnalyzing = true;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async void Zxing_OnScanResult(ZXing.Result result)
        {
            try
            {
                // Paused as soon as a result arrives, so frames decoded while the request is in
                // flight do not start more requests.
                zxing.IsAnalyzing = false;
                var query = await DataAccess.DataAccess.AutorizadorCodigoRest(new AutorizadorCodigoPost
                {
                    Codigo = result.Text,
                    IDPrograma = App.CurrentProgram.IdPrograma,
                    IDCuenta = Settings.IdCuenta,
                    IDTipoEquipoOrigen = Constants.EquipoOrigen,
                    IDPagina = IdPagina
                });

                Device.BeginInvokeOnMainThread(async () =>
                {
                    zxing.IsAnalyzing = false;
                    await DisplayAlert(string.Empty, query, "OK");
                    zxing.IsAnalyzing = true;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // The success path that turns analysis back on was skipped, so it is resumed here,
                // or the scanner would stay paused.
                Device.BeginInvokeOnMainThread(() => zxing.IsAnalyzing = true);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            zxing.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            // The camera is stopped whenever the page leaves the screen and restarted in
            // OnAppearing.
            zxing.IsScanning = false;
            base.OnDisappearing();
        }

        /// <summary>
        /// The label names what the next tap will do: with the torch on it shows the switch-off
        /// text, otherwise the switch-on text. ChangeFlash runs in both branches, and the torch
        /// flips only after the label is set.
        /// </summary>
        void OnTappedFlash(object sender, EventArgs e)
        {
            if (zxing.IsTorchOn)
            {
                ((ScanCodeViewModel)BindingContext).ChangeFlash();
                TxtFlash.Text = "Encender\nLuz";
            }
            else
            {
                ((ScanCodeViewModel)BindingContext).ChangeFlash();
                TxtFlash.Text = "Apagar\nLuz";
            }
            zxing.IsTorchOn = !zxing.IsTorchOn;
        }

        /// <summary>
        /// Returns the last resolution in the list, so for [640x480, 1280x720] it picks 1280x720; a
        /// null or empty list yields 800x600.
        /// </summary>
        private ZXing.Mobile.CameraResolution HandleCameraResolutionSelectorDelegate(List<ZXing.Mobile.CameraResolution> availableResolutions)
        {
            if (availableResolutions == null || availableResolutions.Count < 1)
                return new ZXing.Mobile.CameraResolution
                {
                    Width = 800,
                    Height = 600
                };

            return availableResolutions[availableResolutions.Count - 1];
        }
    }
}
