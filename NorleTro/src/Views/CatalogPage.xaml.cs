/*
 * Catalog page that shows the cart's total item count as a badge on a toolbar item, passes product
 * lists to its view model, and on Android calls the tabbed main page to switch tabs when this page
 * disappears. The constructor publishes the page through a static instance and trims the toolbar
 * for one program id. Each appearance refreshes the badge and, the first time, records the
 * navigation stack depth that later disappearances are compared with.
 */
using System;
using System.Collections.Generic;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.Models.Rest;
using System.Linq;
using NorleTro.Controls;
using Microsoft.AppCenter.Crashes;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatalogPage : ContentPage
    {

        private int NavigationStackCount;

        public Color BadgeColor { get; private set; }
        public Color BadgeTextColor { get; private set; }

        /// <summary>
        /// Holds the most recently constructed page, set before InitializeComponent.
        /// </summary>
        internal static CatalogPage Instance { get; private set; }

        public CatalogPage()
        {
            Instance = this;
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            this.BadgeColor = (Color)Application.Current.Resources["NormalTextColor"];
            this.BadgeTextColor = (Color)Application.Current.Resources["PrimaryColor"];

            // When Constants.IdProgram is 42 the first toolbar item is removed, and UpdateBadge
            // skips that same id.
            if (Constants.IdProgram == 42)
            {
                ToolbarItems.Remove(ToolbarItems[0]);
            }

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            System.Threading.Thread.Sleep(500);
            if (App.Cart != null && App.Cart.Items != null && App.Cart.Items.Count > 0)
            {
                // Badge shows the sum of Amount across cart items, for example items with amounts
                // 2 and 3 give 5.
                this.UpdateBadge(App.Cart.Items.Sum(P => P.Amount));
            }
            else
            {
                this.UpdateBadge(0);
            }

            // Stores the stack depth only on the first appearance; later appearances keep that
            // value.
            NavigationStackCount = NavigationStackCount == 0 ? Navigation.NavigationStack.Count : NavigationStackCount;

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A push raises the stack above the stored depth and skips the switch, for example
            // stored 2 and now 3.
            if (NavigationStackCount >= Navigation.NavigationStack.Count && MainPage_Tabbed.instance != null && Device.RuntimePlatform == Device.Android)
            {
                MainPage_Tabbed.instance.SwitchingTabedPageCategoriaCatalogo();
            }
        }

        /// <summary>
        /// BindingContext must be a CatalogPageViewModel or the cast throws.
        /// </summary>
        public void asignarProductosSinRepetir(List<CatalogAwards> productos)
        {
            ((CatalogPageViewModel)BindingContext).ProductList = productos;
        }

        public void UpdateBadge(int NewValue)
        {
            try
            {
                if(Constants.IdProgram != 42 && this.ToolbarItems.Count > 0)
                {
                    // iOS badges the first toolbar item, other platforms the second; zero passes
                    // an empty string so no number is shown.
                    if (Device.RuntimePlatform == Device.iOS)
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems.FirstOrDefault(), NewValue > 0 ? string.Format("{0}", NewValue) : "", (Color)Xamarin.Forms.Application.Current.Resources["NormalTextColor"], (Color)Xamarin.Forms.Application.Current.Resources["PrimaryColorBadge"]);
                    else
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], NewValue > 0 ? string.Format("{0}", NewValue) : "", (Color)Xamarin.Forms.Application.Current.Resources["NormalTextColor"], (Color)Xamarin.Forms.Application.Current.Resources["PrimaryColorBadge"]);
                }
                
            }
            catch (Exception e)
            {
                // Errors go to App Center instead of propagating to the caller.
                Crashes.TrackError(e);
            }
        }

        private void BorderlessEntry_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
