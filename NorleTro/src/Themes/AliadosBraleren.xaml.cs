/*
 * Backs a XAML resource dictionary whose markup is compiled and loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AliadosBraleren : ResourceDictionary {
        
        public AliadosBraleren() {
            // Without this call, the XAML-declared resources never enter the dictionary.
            InitializeComponent();
        }
    }
}
