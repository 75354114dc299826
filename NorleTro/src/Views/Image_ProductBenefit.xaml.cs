/*
 * Code-behind for a content page that loads its layout and exposes its most recently constructed
 * instance through a public static field.
 */
using NorleTro.ViewModels;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class Image_ProductBenefit : ContentPage
    {
        /// <summary>
        /// Each constructor call overwrites this, so it always holds the latest page created.
        /// </summary>
        public static Image_ProductBenefit instance;
        public Image_ProductBenefit()
        {
            InitializeComponent();
            instance = this;
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        public void RestoreZoom()
        {

        }
    }
}
