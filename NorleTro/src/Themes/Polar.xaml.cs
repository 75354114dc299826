/*
 * Code-behind for a compiled XAML resource dictionary, filled when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Polar : ResourceDictionary
    {
        public Polar()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();       
            
        }
    }
}
