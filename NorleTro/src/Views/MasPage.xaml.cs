/*
 * Help page whose constructor registers it as the static instance, so other code can reach it and
 * clear its list selection.
 */
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.ViewModels;
using NorleTro;
using NorleTro.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace NorleTro.Views
{
    public partial class MasPage : ContentPage
    {
        public static MasPage Instance;

        public MasPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Instance = this;
        }

        public void ClearSelection()
        {
        }

        public void BorrarSeleccionado()
        {
            // Clears the list's current selection, leaving no row selected.
            ItemsView.SelectedItem = null;
        }
    }
}
