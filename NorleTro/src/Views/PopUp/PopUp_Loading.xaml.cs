/*
 * Full-screen loading popup page from the Rg.Plugins.Popup library that cannot be closed with the
 * back button and can dim whatever lies behind it.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_Loading : PopupPage
    {
        /// <summary>
        /// Set once by the constructor; when true, OnAppearing tints Root with 40% black.
        /// </summary>
        bool _NotBackground;
        public PopUp_Loading()
        {
            _NotBackground = false;
            InitializeComponent();
        }
        public PopUp_Loading(bool NotBackground)
        {
            _NotBackground = NotBackground;
            InitializeComponent();
            
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_NotBackground)
                Root.BackgroundColor = Xamarin.Forms.Color.Black.MultiplyAlpha(0.4);
            
        }



    }
}
