/*
 * A theme resource dictionary whose entries come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorritorVuelta : ResourceDictionary
    {
        public NorritorVuelta()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
