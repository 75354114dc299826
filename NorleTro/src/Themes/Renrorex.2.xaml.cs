/*
 * Defines a resource dictionary whose entries come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Renrorex : ResourceDictionary {
        public Renrorex() {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
