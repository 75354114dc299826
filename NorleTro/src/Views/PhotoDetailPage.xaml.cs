/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; the constructor loads
 * that markup, then sets the back-button title NavigationPage associates with this page.
 */
using Xamarin.Forms;
using NorleTro.ViewModels;
using Xamarin.Forms.Xaml;
using NorleTro.Helpers;
using static NorleTro.Helpers.Settings;
using Prism.Services;
using NorleTro.Services;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Microsoft.AppCenter.Crashes;
using NorleTro.Controls;
using CarouselView.FormsPlugin.Abstractions;
using NorleTro.Font;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoDetailPage : ContentPage
	{
        public PhotoDetailPage()
        {
            // Builds the XAML-declared elements, so any constructor code that touches them has to
            // come after this call.
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

        }
    }
}
