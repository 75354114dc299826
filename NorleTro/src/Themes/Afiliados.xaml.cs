/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Afiliados : ResourceDictionary
    {
        public Afiliados()
        {
            // Loads the resources declared in the XAML into this dictionary.
            InitializeComponent();
        }
    }
}
