/*
 * Builds two barcode renderings of one code string for a Xamarin.Forms page: a CODE_128 barcode
 * and a QR code, each wrapped in its own ContentView held in a private field. A static field
 * points at the most recently constructed page, so other code can reach it and call inicializar
 * with the code to encode.
 */
using Prism.Common;
using Xamarin.Forms;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using Xamarin.Essentials;
using NorleTro.Services;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using NorleTro.Models;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing.Mobile;
using ZXing;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpensesDetailPageV2 : ContentPage
    {
        /// <summary>
        /// Overwritten by every constructor call, so it refers to the latest page instance, and it
        /// is null until one is created.
        /// </summary>
        public static ExpensesDetailPageV2 Instance;
        public ExpensesDetailPageV2()
        {
            Instance = this;
            InitializeComponent();
            // An empty title hides the back-button text on pages pushed over this one.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        private ContentView ContentBarCode = new ContentView();
        private ContentView ContentQr = new ContentView();
        /// <summary>
        /// Each call replaces both views, so only the last code passed is kept.
        /// </summary>
        public void inicializar(string CodigoQR)
        {
            // Aspect.Fill stretches the barcode to the view's bounds without keeping its
            // proportions.
            ZXingBarcodeImageView barcode = new ZXingBarcodeImageView
            {
                BarcodeFormat = ZXing.BarcodeFormat.CODE_128,
                Aspect = Aspect.Fill,
                
                BarcodeValue = CodigoQR
            };
            ContentBarCode = new ContentView() { Content = barcode };
            ZXingBarcodeImageView barcode2 = new ZXingBarcodeImageView();
            barcode2.BarcodeFormat = BarcodeFormat.QR_CODE;
            barcode2.Margin = 0;
            barcode2.BarcodeValue = CodigoQR;
            ContentQr = new ContentView() { Content = barcode2 };
            CargarCodigoQr();
        }
        public async Task CargarCodigoQr()
        {

        }
    }
}
