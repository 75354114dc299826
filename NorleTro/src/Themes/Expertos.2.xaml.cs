/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Expertos : ResourceDictionary
	{
		public Expertos()
		{
			// Populates the dictionary with resources from its XAML.
			InitializeComponent();
		}
	}
}
