/*
 * Backs a XAML resource dictionary that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Temtemplate : ResourceDictionary
    {
        public Temtemplate()
        {
            // Fills the dictionary from its XAML markup; without it, the dictionary stays empty.
            InitializeComponent();
        }
    }
}
