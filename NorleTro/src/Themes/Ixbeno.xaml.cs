/*
 * Resource dictionary whose compiled XAML markup supplies its entries when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ixbeno : ResourceDictionary
    {
        public Ixbeno()
        {
            // Loads the entries declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
