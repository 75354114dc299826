/*
 * Code-behind for a resource dictionary whose XAML is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dratafen : ResourceDictionary
    {
        /// <summary>
        /// Loads the XAML resources; without this call the dictionary stays empty.
        /// </summary>
        public Dratafen() => InitializeComponent();
    }
}
