/*
 * A resource dictionary compiled from XAML, filled with its declared resources on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RalneFen : ResourceDictionary
    {
        public RalneFen()
        {
            // Populates this dictionary from its paired XAML markup.
            InitializeComponent();
        }
    }
}
