/*
 * Backs a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Selrolix : ResourceDictionary
    {
        public Selrolix()
        {
            // Loads the resources declared in the XAML; without this call, the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
