using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.ViewModels;
using NorleTro.Behaviors;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using NorleTro.ViewModels.AppSettings;
using Prism.Navigation;
using Xamarin.Essentials;
using Prism;
using Com.OneSignal;


namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryPointsPage : ContentPage
    {
    }
}
