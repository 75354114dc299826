/*
 * Defines a XAML-compiled resource dictionary that fills itself from its paired markup when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dalrelia : ResourceDictionary
    {
        public Dalrelia()
        {
            // Loads the compiled XAML entries; without this call the dictionary stays empty.
            InitializeComponent ();
        }
    }
}
