/*
 * Defines a resource dictionary whose entries are loaded from its paired, compile-time-processed
 * XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Afiliados : ResourceDictionary
    {
        public Afiliados()
        {
            // Populates the dictionary from the XAML; without this call its markup entries are
            // never added.
            InitializeComponent();
        }
    }
}
