/*
 * Shows the current account's Uuid as either a CODE_128 barcode or a QR code, swapping one of two
 * prebuilt views into the ContentCodes container. The constructor sets the static Instance,
 * colours the navigation bar and builds both code views once. OnAppearing calls
 * ProfilePageViewModel.Instance.Iniciar, and CargarCodigoBarras or CargarCodigoQr later resize the
 * container and the chosen image before showing it.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public static ProfilePage Instance;
        private ContentView ContentBarCode = new ContentView();
        private ContentView ContentQr = new ContentView();

        public ProfilePage()
        {
            // Each new page replaces Instance, so it always points to the most recently built
            // page.
            Instance = this;
            InitializeComponent();

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            // Pages pushed above this one show an empty back-button title.
            NavigationPage.SetBackButtonTitle(this, "");

            // App.CurrentAccount must be set before this page is built, since its Uuid is read
            // here.
            var CyrivikQRBarCodeWrite1DExternalImage = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView()
            {
                Margin = new Thickness(0, 28, 0, 28),
                BarcodeFormat = ZXing.BarcodeFormat.CODE_128,
                Aspect = Aspect.Fill,
                BarcodeValue = App.CurrentAccount.Uuid
            };

            // BarcodeOptions sets the pixel size of the generated bitmap, while WidthRequest and
            // HeightRequest below set the layout size.
            CyrivikQRBarCodeWrite1DExternalImage.BarcodeOptions.Width = 400;
            CyrivikQRBarCodeWrite1DExternalImage.BarcodeOptions.Height = 150;

            CyrivikQRBarCodeWrite1DExternalImage.WidthRequest = 400;
            CyrivikQRBarCodeWrite1DExternalImage.HeightRequest = 150;

            ContentBarCode = new ContentView()
            {
                Content = CyrivikQRBarCodeWrite1DExternalImage
            };

            var CyrivikQRBarCodeWrite2DExternalImage = new ZXing.Net.Mobile.Forms.ZXingBarcodeImageView();
            CyrivikQRBarCodeWrite2DExternalImage.BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
            CyrivikQRBarCodeWrite2DExternalImage.BarcodeOptions.Height = 600;
            CyrivikQRBarCodeWrite2DExternalImage.BarcodeOptions.Width = 600;
            CyrivikQRBarCodeWrite2DExternalImage.WidthRequest = 600;
            CyrivikQRBarCodeWrite2DExternalImage.HeightRequest = 600;
            CyrivikQRBarCodeWrite2DExternalImage.Margin = new Thickness(0);
            CyrivikQRBarCodeWrite2DExternalImage.BarcodeValue = App.CurrentAccount.Uuid;

            ContentQr = new ContentView()
            {
                Content = CyrivikQRBarCodeWrite2DExternalImage
            };

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ProfilePageViewModel.Instance.Iniciar();
        }

        public void CargarCodigoBarras()
        {
            // The current view is detached before the container and image are resized.
            ContentCodes.Content = null;

            // The barcode is drawn at 600 by 250 here, replacing the 400 by 150 set in the
            // constructor.
            ContentCodes.HeightRequest = 250;
            ContentCodes.WidthRequest = 600;
            (ContentBarCode.Content as ZXing.Net.Mobile.Forms.ZXingBarcodeImageView).BarcodeOptions.Height = 250;
            (ContentBarCode.Content as ZXing.Net.Mobile.Forms.ZXingBarcodeImageView).BarcodeOptions.Width = 600;
            ContentCodes.Content = ContentBarCode;
        }

        public void CargarCodigoQr()
        {
            ContentCodes.Content = null;

            // The QR code keeps a square 600 by 600 size in both the container and the bitmap.
            ContentCodes.HeightRequest = 600;
            ContentCodes.WidthRequest = 600;
            (ContentQr.Content as ZXing.Net.Mobile.Forms.ZXingBarcodeImageView).BarcodeOptions.Height = 600;
            (ContentQr.Content as ZXing.Net.Mobile.Forms.ZXingBarcodeImageView).BarcodeOptions.Width = 600;
            ContentCodes.Content = ContentQr;
        }
    }
}
