using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MvvmHelpers;
using Prism.Common;

namespace NorleTro.Views
{
    public partial class StartRegisterPage : ContentPage
    {
    }
}
