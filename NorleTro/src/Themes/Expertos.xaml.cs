/*
 * Resource dictionary whose entries are declared in its compiled XAML counterpart.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Expertos : ResourceDictionary
    {
        public Expertos()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
