/*
 * Resource dictionary compiled from its paired XAML; constructing it loads those entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CyrivikGeneric : ResourceDictionary
    {
        public CyrivikGeneric()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
