/*
 * Resource dictionary filled from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RALSARO : ResourceDictionary
    {
        public RALSARO()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
