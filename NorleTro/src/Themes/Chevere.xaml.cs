/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chevere : Xamarin.Forms.ResourceDictionary
    {
        public Chevere()
        {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
