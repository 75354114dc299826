/*
 * Resource dictionary whose entries come from its compiled XAML, loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ramo : ResourceDictionary
	{
		public Ramo()
		{
			InitializeComponent();
		}
	}
}
