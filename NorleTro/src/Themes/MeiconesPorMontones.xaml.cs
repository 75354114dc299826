/*
 * Xamarin.Forms resource dictionary whose entries come from its compiled XAML counterpart.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeiconesPorMontones : ResourceDictionary
    {
        public MeiconesPorMontones()
        {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
