/*
 * A resource dictionary whose entries come from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnoMas : ResourceDictionary
    {
        public UnoMas()
        {
            // Loads the XAML-defined resources into this dictionary.
            InitializeComponent();
        }
    }
}
