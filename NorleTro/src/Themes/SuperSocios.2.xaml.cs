/*
 * Code-behind for a XAML resource dictionary compiled at build time, whose constructor loads its
 * declared resources.
 */
using NorleTro.Controls;
using NorleTro.TemplateSelectors;
using NorleTro.ViewModels;
using NorleTro.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuperSocios : ResourceDictionary
    {
        public SuperSocios()
        {
            // Without this call the dictionary's XAML-declared resources are never loaded.
            InitializeComponent();
        }
    }
}
