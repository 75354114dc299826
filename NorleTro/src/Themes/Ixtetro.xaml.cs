/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ixtetro : ResourceDictionary
    {
        public Ixtetro()
        {
            // Loads the XAML-declared resources into this dictionary; skipping it leaves them
            // unloaded.
            InitializeComponent();
        }
    }
}
