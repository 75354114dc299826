/*
 * A resource dictionary whose entries come from its paired, build-time compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pelrerex : ResourceDictionary
    {
        public Pelrerex()
        {
            // Loads the XAML-declared entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
