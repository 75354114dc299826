/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ixtetro : Xamarin.Forms.ResourceDictionary
    {
        public Ixtetro()
        {
            // Loads the resources declared in the paired XAML markup; without this call the
            // dictionary stays empty.
            InitializeComponent();
        }
    }
}
