/*
 * Backs a XAML resource dictionary that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Renrorex : ResourceDictionary
    {
        public Renrorex()
        {
            // Loads the resources declared in XAML; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
