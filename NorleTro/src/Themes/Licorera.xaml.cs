/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Licorera : ResourceDictionary
    {
        public Licorera()
        {
            // Loads the resources declared in the paired XAML markup into this dictionary.
            InitializeComponent();
        }
    }
}
