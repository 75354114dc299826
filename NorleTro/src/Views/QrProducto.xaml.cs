/*
 * Shows one code string as either a QR code or a CODE_128 barcode, with a text label and a share
 * action. The constructor builds both barcode views once, each wrapped in its own ContentView,
 * then shows the QR form first. The two selector taps swap which wrapper sits in CodigoImg and
 * restyle the two selector frames and icons to mark the active one. The share tap logs an event
 * and passes the raw string to the platform share sheet.
 */
using NorleTro.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System;
using Prism.Services;
using NorleTro.Helpers;



using Essentials = Xamarin.Essentials;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrProducto : ContentPage
    {
        private Xamarin.Forms.ContentView qr;
        private string stringQr;
        /// <summary>
        /// Both wrappers are created once in the constructor and reused; the toggle methods cast
        /// their Content back to ZXingBarcodeImageView to set its render size.
        /// </summary>
        private Xamarin.Forms.ContentView ContentBarCode, ContentQr;
        public QrProducto(Xamarin.Forms.ContentView qr, string stringQr, InvokerQrCode Invoker)
        {
            this.qr = qr;
            this.stringQr = stringQr;
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            ZXing.Net.Mobile.Forms.ZXingBarcodeImageView BarCode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView
            {
                BarcodeFormat = ZXing.BarcodeFormat.CODE_128,
                Aspect = Aspect.AspectFit,
                BarcodeValue = stringQr,
            };

            ContentBarCode = new Xamarin.Forms.ContentView { Content = BarCode };

            ZXing.Net.Mobile.Forms.ZXingBarcodeImageView _BarCode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView();
            _BarCode.BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
            _BarCode.Margin = 0;
            _BarCode.BarcodeValue = stringQr;
            ContentQr = new Xamarin.Forms.ContentView { Content = _BarCode };
            // Only the label gets the null fallback; both barcode views receive stringQr as is.
            TxtCodigo.Text = stringQr ?? "";
            VisibleQR();
            frameQR.Style = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
            fontQR.Color = (Color)Application.Current.Resources["PrimaryColor"];
            FrameBarCode.Style = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
            fontBarCodeImage.Color = (Color)Application.Current.Resources["ColorQRBarCode"];
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Reads App.CurrentAccount.IDCuenta directly, so an account must be set before this
            // tap.
            NorleTro.Services.GasCall.Track_Event("share", new Dictionary<string, string> {
                    {"kParameterContentType", "qr"},
                    {"kParameterItemID",stringQr},
                    {"kParameterAccount",App.CurrentAccount.IDCuenta.ToString()}
            });

            await Essentials.Share.RequestAsync(new Essentials.ShareTextRequest
            {
                Text = stringQr
            });
        }
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            VisibleQR();
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            VisibleBarcode();
        }
        async void VisibleQR()
        {
            try
            {
                CodigoImg.Content = null;
                CodigoImg.HeightRequest = 200;
                CodigoImg.WidthRequest = 600;
                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentQr.Content).BarcodeOptions.Height = 325;
                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentQr.Content).BarcodeOptions.Width = 600;
                CodigoImg.Content = ContentQr;

                Device.BeginInvokeOnMainThread(()=>{
                  App.Instance.ShowPopupLoading(false);
                  // Restyles only when neither icon already shows the QR-selected colors. The
                  // later assignments win, so the block ends with frameQR in FrameBarCodeQRGR,
                  // fontQR in PrimaryColor, FrameBarCode in FrameBarCodeQRPC and the barcode icon
                  // in ColorQRBarCode.
                  if (fontQR.Color != (Color)Prism.PrismApplicationBase.Current.Resources["PrimaryColor"] && fontBarCodeImage.Color != Color.LightGray)
                  {
                    fontQR.Color = (Color)Prism.PrismApplicationBase.Current.Resources["PrimaryColor"];
                    fontBarCodeImage.Color = Color.LightGray;
                    frameQR.Style = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
                    fontQR.Color = (Color)Application.Current.Resources["PrimaryColor"];
                    FrameBarCode.Style = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
                    fontBarCodeImage.Color = (Color)Application.Current.Resources["ColorQRBarCode"];
                  }
                  // The popup is shown and hidden within the same callback, after any restyling.
                  App.Instance.HidePopup();
                });
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Mirrors VisibleQR, except that its catch also hides the popup.
        /// </summary>
        async void VisibleBarcode()
        {
            try
            {
                CodigoImg.Content = null;
                CodigoImg.HeightRequest = 200;
                CodigoImg.WidthRequest = 600;
                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentBarCode.Content).BarcodeOptions.Height = 200;
                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentBarCode.Content).BarcodeOptions.Width = 600;
                CodigoImg.Content = ContentBarCode;
                Device.BeginInvokeOnMainThread(()=>{
                  App.Instance.ShowPopupLoading(false);
                  // Runs unless the icons already show the barcode-selected colors. It gives
                  // FrameBarCode the FrameBarCodeQRGR style and frameQR FrameBarCodeQRPC, so the
                  // GR style always marks the selected option and PC the other.
                  if (fontQR.Color != Color.LightGray && fontBarCodeImage.Color != (Color)Prism.PrismApplicationBase.Current.Resources["PrimaryColor"])
                  {
                    fontQR.Color = Color.LightGray;
                    fontBarCodeImage.Color = (Color)Prism.PrismApplicationBase.Current.Resources["PrimaryColor"];
                    frameQR.Style = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
                    fontQR.Color = (Color)Application.Current.Resources["ColorQRBarCode"];
                    FrameBarCode.Style = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
                    fontBarCodeImage.Color = (Color)Application.Current.Resources["PrimaryColor"];
                  }
                  App.Instance.HidePopup();
                });
            }
            catch (Exception) { App.Instance.HidePopup(); }
        }
    }
}
