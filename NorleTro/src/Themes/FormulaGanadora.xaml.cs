/*
 * A Xamarin.Forms resource dictionary whose entries come from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormulaGanadora : ResourceDictionary {
        public FormulaGanadora () {
            // Without this call the dictionary stays empty.
            InitializeComponent ();
        }
    }
}
