/*
 * Code-behind for the address-edit page. Like the creation page, it recolors the NavigationPage
 * bar with PrimaryColor and white text, and it reloads cities whenever the picker selection
 * changes.
 */
using System;
using NorleTro.Renderers;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class AddressEditPage : ContentPage
    {
        public AddressEditPage()
        {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor =
                (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
            NavigationPage.SetBackButtonTitle(this, "");

        }

        /// <summary>
        /// A BindingContext of any other type, or an error inside getCiudades, ends silently here.
        /// </summary>
        private void PickerExtender_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ((AddressEditPageViewModel)this.BindingContext).getCiudades();
            }
            catch (Exception)
            {
            }

        }
    }
}
