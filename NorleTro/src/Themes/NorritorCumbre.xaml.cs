/*
 * Code-behind for a XAML resource dictionary that is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorritorCumbre : Xamarin.Forms.ResourceDictionary
    {
        public NorritorCumbre()
        {
            // Fills this dictionary with the resources declared in its XAML markup.
            InitializeComponent();
        }
    }
}
