/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ARotar : ResourceDictionary
    {
        public ARotar()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
