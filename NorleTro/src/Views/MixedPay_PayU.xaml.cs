using Newtonsoft.Json;
using Prism.Navigation;
using NorleTro.Models.Custom;
using NorleTro.Renderers;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class MixedPay_PayU : ContentPage
    {
        /// <summary>
        /// Holds the most recently constructed page so other code can reach CallWebView. Each new
        /// instance replaces it.
        /// </summary>
        public static MixedPay_PayU Instance;

        public MixedPay_PayU()
        {
            InitializeComponent();
            Instance = this;
        }

        /// <summary>
        /// Builds a web view that posts Data to the gateway page and adds it to MainContent. The
        /// serialized json is not passed on.
        /// </summary>
        public void CallWebView(SolicitudPagoMixto Data)
        {
            var json = JsonConvert.SerializeObject(Data);
            StackLayout stackLayout = new StackLayout();
            stackLayout.Children.Add(new MyWebview()
            {
                url = "https://sandbox.checkout.payulatam.com/ppp-web-gateway-payu/",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                data = Data,
            });
            stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The new layout is added to MainContent, which stays in the page's tree.
            MainContent.Children.Add(stackLayout);
        }
    }
}
