/*
 * Code-behind for a XAML resource dictionary compiled at build time; the constructor's
 * InitializeComponent loads the resources it declares.
 */
namespace NorleTro.Themes
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    #pragma warning disable XFOBS0003 // Use a XAML compilation attribute: <?xaml-comp compile="true" ?>
    public partial class Talvivio : Xamarin.Forms.ResourceDictionary
        #pragma warning restore XFOBS0003 // Use a XAML compilation attribute: <?xaml-comp compile="true" ?>
    {
        public Talvivio()
        {
            InitializeComponent();
        }
    }
}
