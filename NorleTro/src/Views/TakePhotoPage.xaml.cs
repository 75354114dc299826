using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	/// <summary>
	/// Página para publicar una foto o video
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TakePhotoPage : ContentPage
	{

		/// <summary>
		/// Inicializa el componente de la página
		/// </summary>
		public TakePhotoPage()
		{
			// Must run first; it builds the page from its XAML, where Prism's autowiring also
			// attaches the view model.
			InitializeComponent();
			// Sets the back-button title shown by pages pushed on top of this one.
			NavigationPage.SetBackButtonTitle(this, "");
		}
	}
}
