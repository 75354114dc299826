/*
 * Code-behind for a missions list page: both constructors color the app's navigation bar and blank
 * the back button title, and the second also hands push-notification navigation parameters to the
 * view model. List selections and filter taps go straight to the view model.
 */
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Commands;
using Prism.Navigation;
using NorleTro.Models.Custom;
using NorleTro.ViewModels;
using NorleTro.Models;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissionsPage : ContentPage
    {
        public MissionsPage()
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");
        }
        /// <summary>
        /// The casts throw unless MainPage is a NavigationPage and InitializeComponent has set
        /// BindingContext to a MissionsPageViewModel.
        /// </summary>
        public MissionsPage(INavigationParameters parameters)
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");
            ((MissionsPageViewModel)BindingContext).GetParameterFromPageWithPushNotification(parameters);
        }

        void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
        }

        private void Mision_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, which this check
            // skips; clearing also lets the same mission be tapped again.
            if (e.SelectedItem != null)
            {
                ((MissionsPageViewModel)BindingContext).OnItemTapped((Mision)e.SelectedItem);
                ((ListView)sender).SelectedItem = null;
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap's parameter must unbox to MissionsStatus, or the cast throws.
            MissionsStatus status = (MissionsStatus)((e as TappedEventArgs).Parameter);
            ((MissionsPageViewModel)BindingContext).FiltrarTaped(status);
        }
    }
}
