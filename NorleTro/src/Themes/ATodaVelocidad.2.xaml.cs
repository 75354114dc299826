/*
 * Code-behind for a XAML resource dictionary whose compiled markup loads on construction.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ATodaVelocidad : ResourceDictionary
    {
        public ATodaVelocidad()
        {
            // Fills the dictionary from its paired XAML; skipping it leaves it empty.
            InitializeComponent();
        }

    }
}
