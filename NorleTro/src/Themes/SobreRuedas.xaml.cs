/*
 * Backs a compiled XAML resource dictionary whose entries load on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SobreRuedas : ResourceDictionary
    {
        public SobreRuedas()
        {
            // Without this call the dictionary holds none of its XAML-declared resources.
            InitializeComponent();
        }
    }
}
