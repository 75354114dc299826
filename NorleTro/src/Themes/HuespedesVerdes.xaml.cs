/*
 * A XAML resource dictionary, compiled at build time, that loads its resources when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HuespedesVerdes : ResourceDictionary {
        public HuespedesVerdes() {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
