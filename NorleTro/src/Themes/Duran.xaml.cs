/*
 * Resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Duran : ResourceDictionary
    {
        /// <summary>
        /// Loads the XAML-declared resources into this dictionary.
        /// </summary>
        public Duran() => InitializeComponent();
        
    }
}
