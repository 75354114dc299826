/*
 * Backs a XAML resource dictionary, compiled at build time, that loads its resources when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Valraria : ResourceDictionary {
        public Valraria() {
            // Without this call, the dictionary would hold none of its XAML-defined resources.
            InitializeComponent();
        }
    }
}
