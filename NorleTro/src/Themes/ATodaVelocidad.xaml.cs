/*
 * Defines a resource dictionary whose entries come from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ATodaVelocidad : ResourceDictionary
    {
        public ATodaVelocidad()
        {
            // Populates the dictionary from the XAML; omitting it leaves it empty.
            InitializeComponent();
        }
    }
}
