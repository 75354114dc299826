/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries come from its build-time
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pelrerex : Xamarin.Forms.ResourceDictionary
    {
        public Pelrerex()
        {
            // Loads the XAML-declared resources into this dictionary during construction.
            InitializeComponent();
        }
    }
}
