/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorritorGol : ResourceDictionary
    {
        public NorritorGol()
        {
            // Without this call the dictionary holds none of its XAML resources.
            InitializeComponent();
        }
    }
}
