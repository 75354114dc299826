/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalsaZa : ResourceDictionary
    {
        public GalsaZa()
        {
            // Loads the XAML-declared resources into this dictionary; without it the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}
