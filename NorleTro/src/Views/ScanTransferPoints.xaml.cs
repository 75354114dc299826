/*
 * Hosts a camera barcode scanner that reads Code 128 and QR codes and passes each code to the
 * shared ScanTransferPointsViewModel, which navigates with it. Construction starts the camera with
 * decoding switched off, and HabilitarAnalisisDeCodigo switches decoding on. A scanned code, or a
 * typed one sent through SendCode, switches decoding off again before navigating on the main
 * thread. So each code leads to one navigation until decoding is enabled again.
 */
using System;
using System.Linq;
using NorleTro.Models;
using NorleTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace NorleTro.Views
{
    public partial class ScanTransferPoints : ContentPage
    {
        public int IdPagina = 0;
        /// <summary>
        /// Set in Ini, so it holds the page that was constructed most recently.
        /// </summary>
        public static ScanTransferPoints instance;

        ZXingScannerView zxing;
        ZXingDefaultOverlay overlay;
        public ScanTransferPoints(string titleMenu)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Title = titleMenu;
            Ini();
        }

        public ScanTransferPoints()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Ini();
        }

        void Ini()
        {
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
            instance = this;

            options.PossibleFormats = new System.Collections.Generic.List<ZXing.BarcodeFormat>()            {
                     ZXing.BarcodeFormat.CODE_128
                ,    ZXing.BarcodeFormat.QR_CODE
            };

            // IdPagina falls back to 0 when the current program's access menus have no entry with
            // IDMenu 944.
            var menuActual = (App.CurrentProgram.MenusAcceso.FirstOrDefault(p => p.IDMenu == 944));

            IdPagina = menuActual != null ? menuActual.IDPagina : 0;

            zxing = new ZXingScannerView
            {
                AutomationId = "zxingScannerView",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Options = options
            };

            zxing.OnScanResult += Zxing_OnScanResult;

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

            // The camera preview runs but frames are not decoded until HabilitarAnalisisDeCodigo
            // sets IsAnalyzing to true.
            zxing.IsScanning = true;
            zxing.IsAnalyzing = false;
        }

        public void HabilitarAnalisisDeCodigo()
        {
            zxing.IsAnalyzing = true;
        }


        /// <summary>
        /// Code must be non-null, because Trim is called on it first. Input that is blank after
        /// trimming, such as "  ", is ignored and decoding stays as it was.
        /// </summary>
        public async void SendCode(string Code)
        {
            Code = Code.Trim();

            if (Code.Length == 0)
                return;

            zxing.IsAnalyzing = false;

            Device.BeginInvokeOnMainThread(async () =>
            {
                ScanTransferPointsViewModel.Instance.NavigateToTransferPoints(Code);
            });
        }



        async void Zxing_OnScanResult(ZXing.Result result)
        {
            // Decoding is switched off before navigating, so later frames cannot raise more
            // results for the same code.
            zxing.IsAnalyzing = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                ScanTransferPointsViewModel.Instance.NavigateToTransferPoints(result.Text);
            });
        }

        private void OnTappedFlash(object sender, EventArgs e)
        {
            ((ScanTransferPointsViewModel)BindingContext).ChangeFlash();

            // The label is chosen from the state before the toggle below. With the torch on, the
            // text becomes "Encender\nLuz" because the torch is about to turn off.
            if (zxing.IsTorchOn)
            {
                TxtFlash.Text = "Encender\nLuz";
            }
            else
            {
                TxtFlash.Text = "Apagar\nLuz";
            }

            zxing.IsTorchOn = !zxing.IsTorchOn;
        }

        private ZXing.Mobile.CameraResolution HandleCameraResolutionSelectorDelegate(System.Collections.Generic.List<ZXing.Mobile.CameraResolution> availableResolutions)
        {
            // With no reported resolutions it returns 800x600. Otherwise it returns the last
            // entry, so a list of three yields index 2.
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
