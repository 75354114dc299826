/*
 * Code-behind for a page that hides its navigation bar, then builds its XAML-defined content.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	public partial class BlankPage : ContentPage
	{
		public BlankPage()
		{
			// Takes effect only when this page is hosted inside a NavigationPage.
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
		}
	}
}
