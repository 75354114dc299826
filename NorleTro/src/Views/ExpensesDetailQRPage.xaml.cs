/*
 * Shows one string as either a CODE_128 barcode or a QR code inside the ContentCodes area. The
 * constructor stores the page in the static Instance. inicializar then builds both images for the
 * same value and shows the QR first. After that, CargarCodigoBarras and CargarCodigoQr swap which
 * prebuilt view fills the area.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.QrCode.Internal;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpensesDetailQRPage : ContentPage
    {
        /// <summary>
        /// Holds the most recently constructed page; each new construction replaces it.
        /// </summary>
        public static ExpensesDetailQRPage Instance;
        /// <summary>
        /// These are empty placeholders until inicializar runs. Calling a loader earlier makes its
        /// cast Content null, so it throws inside its try and leaves ContentCodes empty.
        /// </summary>
        ContentView ContentBarCode = new ContentView();
        ContentView ContentQr = new ContentView();

        public ExpensesDetailQRPage()
        {
            Instance = this;
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Call this before either loader, since both loaders read the views built here.
        /// </summary>
        public void inicializar(string CodigoQR) {
            ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView
            {
                BarcodeFormat = ZXing.BarcodeFormat.CODE_128,
                Aspect = Aspect.AspectFit,
                BarcodeValue = CodigoQR
            };

            ContentBarCode = new ContentView
            {
                Content = barcode
            };

            ZXing.Net.Mobile.Forms.ZXingBarcodeImageView barcode_qr = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView
            {
                BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                Margin = 0,
                BarcodeValue = CodigoQR
            };

            ContentQr = new ContentView
            {
                Content = barcode_qr
            };

            CargarCodigoQr();
        }

        public async Task CargarCodigoBarras() {
            try
            {
                // Clearing first detaches whichever code view was shown before it is resized and
                // replaced.
                ContentCodes.Content = null;

                ContentCodes.HeightRequest = 200;
                ContentCodes.WidthRequest = 600;

                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentBarCode.Content).BarcodeOptions.Height = 200;
                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentBarCode.Content).BarcodeOptions.Width = 600;

                ContentCodes.Content = ContentBarCode;
            }
            catch (Exception ex) { }
        }

        public async Task CargarCodigoQr()
        {
            try
            {
                ContentCodes.Content = null;

                ContentCodes.HeightRequest = 200;
                ContentCodes.WidthRequest = 600;

                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentQr.Content).BarcodeOptions.Height = 325;
                ((ZXing.Net.Mobile.Forms.ZXingBarcodeImageView)ContentQr.Content).BarcodeOptions.Width = 600;

                ContentCodes.Content = ContentQr;
            }
            catch (Exception ex) {}
        }
    }
}
