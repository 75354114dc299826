/*
 * A Xamarin.Forms page with a money entry field: each constructor loads the XAML content, blanks
 * the back-button title and stores itself in a static reference, and a text-change handler parses
 * the typed amount.
 */
namespace NorleTro.Views
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using NorleTro.ViewModels;
    using NorleTro.Renderers;
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ChangePointsForMoney : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Holds whichever page was constructed last, because each constructor overwrites it.
        /// </summary>
        public static ChangePointsForMoney Instance;
        
        public ChangePointsForMoney() {
            this.InitializeComponent();
            // The empty string blanks the back-button label on pages pushed on top of this one.
            global::Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");                      
            Instance = this;            
        }

        public ChangePointsForMoney(string titleMenu)
        {
            this.InitializeComponent();
            global::Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            Title = titleMenu;            
            Instance = this;            
        }
        private void ExchangeRateOfMoneyForPoints(object sender, TextChangedEventArgs e)
        {
            //si el valor a canjear no es vacio, convertirlo
            if (!String.IsNullOrEmpty(EdTxtDinero.Text))
            {
                // Text that cannot be parsed leaves the amount at zero instead of throwing.
                double.TryParse(EdTxtDinero.Text, out double moneyToChange);
            }
        }
        #region Methods
        /// <summary>
        /// Detaching lets code set EdTxtDinero.Text without running the parse handler. Every call
        /// to ActivarEventosTextChange adds one more subscription, so calls should pair one-to-one.
        /// </summary>
        public void DesactivarEventosTextChange()
        {            
            EdTxtDinero.TextChanged -= ExchangeRateOfMoneyForPoints;
        }
        public void ActivarEventosTextChange()
        {            
            EdTxtDinero.TextChanged += ExchangeRateOfMoneyForPoints;
        }
        #endregion
    }
}
