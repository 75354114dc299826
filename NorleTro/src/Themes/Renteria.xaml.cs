/*
 * Backs a resource dictionary compiled from XAML; constructing it loads the declared resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Renteria : ResourceDictionary
    {
        public Renteria()
        {
            // Without this call, none of the resources declared in XAML get added.
            InitializeComponent();
        }
    }
}
