/*
 * Each time the menu pane opens, clears the list's selection and has the bound view model rebuild
 * the menu; back-button presses are swallowed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeMasterPage : MasterDetailPage
    {
        public HomeMasterPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            IsPresentedChanged += OnPresentedChanged;
        }
        void OnPresentedChanged(object sender, EventArgs e)
        {
            if (IsPresented)
            {
                ListViewMenu.SelectedItem = null;
                ((ViewModels.HomeMasterPageViewModel)this.BindingContext).BuildMenu();
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page is not popped or closed.
            return true;
        }
    }
}
