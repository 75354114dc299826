/*
 * Shows the current account's Uuid as either a CODE_128 barcode or a QR code inside the single
 * ContentCodes host. The constructor builds both encoders once, each wrapped in its own
 * ContentView. Switching between them only resizes the chosen encoder's options and swaps which
 * wrapper the host holds. The QR code is loaded every time the page appears, and other code can
 * switch to the barcode through the static Instance.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace NorleTro.Views
{
    public partial class QRAccountPage : ContentPage
    {

        public static QRAccountPage Instance;
        private ContentView ContentBarCode = new ContentView();
        private ContentView ContentQr = new ContentView();

        public QRAccountPage()
        {
            Instance = this;
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // App.CurrentAccount must be set before this page is constructed, because its Uuid is
            // read only here and is not refreshed later.
            ZXingBarcodeImageView ventanaCodigosBarras = new ZXingBarcodeImageView
            {
                BarcodeFormat = BarcodeFormat.CODE_128,
                Aspect = Aspect.AspectFit,
                BarcodeValue = App.CurrentAccount.Uuid
            };
            ContentBarCode = new ContentView
            {
                Content = ventanaCodigosBarras,
            };

            ZXingBarcodeImageView ventanaCodigoQr = new ZXingBarcodeImageView();
            ventanaCodigoQr.BarcodeFormat = BarcodeFormat.QR_CODE;
            ventanaCodigoQr.Margin = 0;
            ventanaCodigoQr.BarcodeValue = App.CurrentAccount.Uuid;

            ContentQr = new ContentView
            {
                Content = ventanaCodigoQr,
            };


        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            CargarCodigoQr();

        }

        public void CargarCodigoBarras()
        {
            // Clearing the host first detaches whichever wrapper it currently shows before the new
            // one is assigned.
            ContentCodes.Content = null;
            ContentCodes.HeightRequest = 300;
            ContentCodes.WidthRequest = 800;
            ((ZXingBarcodeImageView)ContentBarCode.Content).BarcodeOptions.Height = 200;
            ((ZXingBarcodeImageView)ContentBarCode.Content).BarcodeOptions.Width = 600;

            ContentCodes.Content = ContentBarCode;
        }
        public async Task CargarCodigoQr()
        {
            ContentCodes.Content = null;
            ContentCodes.HeightRequest = 300;
            ContentCodes.WidthRequest = 800;

            ((ZXingBarcodeImageView)ContentQr.Content).BarcodeOptions.Height = 325;
            ((ZXingBarcodeImageView)ContentQr.Content).BarcodeOptions.Width = 600;

            // The final swap is handed to the main thread, where UI content has to be changed.
            Device.BeginInvokeOnMainThread(() =>
            {
                 ContentCodes.Content = ContentQr;
            });
           
        }

    }
}
