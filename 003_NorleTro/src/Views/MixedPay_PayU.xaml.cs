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
        /// Builds a web view that posts Data to the gateway page and makes it the page content. The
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
            Content = stackLayout;
            // Content has just been set to the new layout, and that same layout is then added to
            // MainContent.
            MainContent.Children.Add(Content);
        }
    }
}
