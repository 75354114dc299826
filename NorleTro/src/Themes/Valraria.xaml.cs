/*
 * Code-behind for a compiled XAML resource dictionary that loads its resources from markup on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class Valraria : ResourceDictionary
    {     
        public Valraria()
        {            
            // Without this call, the dictionary holds none of its XAML-declared resources.
            InitializeComponent();
        }             
    }
}
