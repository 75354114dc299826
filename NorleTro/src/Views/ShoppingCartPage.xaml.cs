/*
 * Code-behind for the shopping cart page. It publishes itself through a static Instance, hides the
 * navigation back button and styles the app's navigation bar. Each tap and checkbox change is
 * forwarded to the ShoppingCartPageViewModel held in BindingContext. Item taps pass the tapped
 * CartItem from the gesture's Parameter.
 */
using NorleTro.Models;
using NorleTro.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingCartPage : ContentPage
    {
        DateTime _fechaInicial;
        DateTime _fechaModificada;
        /// <summary>
        /// Holds the most recently constructed page, so other code can reach it without a
        /// reference; it stays null until a page is built.
        /// </summary>
        internal static ShoppingCartPage Instance { get; private set; } = null;
        public ShoppingCartPage()
        {
            Instance = this;
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.White;
            
        }

      
       
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
        private void TapGestureRecognizer_TappedImage(object sender, EventArgs e)
        {
            // Any exception from DeleteAll is written to the console instead of propagating,
            // including the null reference thrown when BindingContext is not this view model.
            try
            {
                (BindingContext as ShoppingCartPageViewModel).DeleteAll();
            }
            catch (Exception er)
            {

                Console.WriteLine(er);
            }
        }
        public void Backpage()
        {
            // OnBackButtonPressed is protected, so this public method exposes the base back-button
            // handling to callers outside the page.
            base.OnBackButtonPressed();

        }
        private void TapGestureRecognizer_Restar(object sender, EventArgs e)
        {
            // The tap's Parameter must be a CartItem; any other non-null value throws
            // InvalidCastException.
            CartItem cartItem = (Models.CartItem)((TappedEventArgs)e).Parameter;
            (BindingContext as ShoppingCartPageViewModel).RestarProducto(cartItem);
        }
        private void TapGestureRecognizer_Agregar(object sender, EventArgs e)
        {
            CartItem cartItem = (Models.CartItem)((TappedEventArgs)e).Parameter;
            (BindingContext as ShoppingCartPageViewModel).AgregarProducto(cartItem);
        }
        private void TapGestureRecognizer_OpenProduct(object sender, EventArgs e)
        {
            CartItem cartItem = (Models.CartItem)((TappedEventArgs)e).Parameter;
            (BindingContext as ShoppingCartPageViewModel).OpenProduct(cartItem);
        }
        protected override void OnAppearing()
        {
            // Runs on every appearance, so the view model reinitializes each time the user returns
            // to this page.
            base.OnAppearing();
            (this.BindingContext as ShoppingCartPageViewModel).Inicializar();
        }

        /// <summary>
        /// Fires for both checking and unchecking, so the view model updates the button name on
        /// every toggle.
        /// </summary>
        private void checkBoxMixPay_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            (this.BindingContext as ShoppingCartPageViewModel).ChangeButtonName();
        }
    }
}
