/*
 * Backs a Xamarin.Forms resource dictionary whose entries come from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorritorCumbre : ResourceDictionary
    {
        public NorritorCumbre()
        {
            // Fills this dictionary with the resources declared in its paired XAML.
            InitializeComponent();
        }
    }
}
