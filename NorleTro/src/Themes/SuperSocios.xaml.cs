/*
 * Backs a XAML resource dictionary whose entries are compiled at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuperSocios : ResourceDictionary
    {
		public SuperSocios()
		{
			// Without this call the XAML-declared resources are never added, leaving the
			// dictionary empty.
			InitializeComponent();
		}
	}
}
