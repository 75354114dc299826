using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Navigation;
using Prism.Services;

using NorleTro.ViewModels;
using Microsoft.AppCenter.Crashes;

namespace NorleTro.Views
{
    public partial class WidgetDetailPage : ContentPage
    {
        public WidgetDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the incoming navigation parameters to the view model, so the binding context must
        /// already be a WidgetDetailPageViewModel once InitializeComponent returns, or this
        /// constructor throws.
        /// </summary>
        public WidgetDetailPage(INavigationParameters parameters)
        {
            InitializeComponent();

            ((WidgetDetailPageViewModel)BindingContext).GetParameterFromPageWithPushNotification(parameters);
        }
    }
}
