/*
 * Passes a list item the user picks to the bound view model's OnItemTapped, then clears the
 * selection so the list shows no highlight; the constructor also blanks the back button title.
 */
using System;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissionDetailPage : ContentPage
    {
        public MissionDetailPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
        }

        void Media_MediaOpened(object sender, EventArgs e)
        {

        }

        void ListViewEstado_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, which this check
            // ignores.
            if (e.SelectedItem != null)
            {
                ((MissionDetailPageViewModel)BindingContext).OnItemTapped(((Models.MissionActivity)e.SelectedItem));
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
