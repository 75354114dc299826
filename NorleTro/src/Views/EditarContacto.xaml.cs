/*
 * Code-behind for a contact-editing page that colours the app's navigation bar when built and
 * passes checkbox changes to its view model, skipping the first change event.
 */
using System;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditarContacto : ContentPage
    {
        public static EditarContacto Instance;
        public bool isFirstTimeCheck = true;
        /// <summary>
        /// Casting MainPage to NavigationPage throws if the app's main page is not one.
        /// </summary>
        public EditarContacto()
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // The first CheckedChanged is swallowed, so only later changes reach
            // ChangeCheckPrincipal; BindingContext must be an EditarContactoViewModel.
            if (!isFirstTimeCheck)
            {
                ((EditarContactoViewModel)BindingContext).ChangeCheckPrincipal();
            }
            else { isFirstTimeCheck = false; }
        }
    }
}
