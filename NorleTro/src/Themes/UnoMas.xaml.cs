/*
 * Resource dictionary whose entries are defined in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UnoMas : ResourceDictionary {
		public UnoMas() {
			// Loads the XAML entries into this dictionary; without this call it stays empty.
			InitializeComponent();
		}
	}
}
