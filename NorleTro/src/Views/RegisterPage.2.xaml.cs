using Prism.Mvvm;
using NorleTro.Permissions;
using NorleTro.Renderers;
using NorleTro.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static NorleTro.Permissions.Permisos;


namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {

    }
}
