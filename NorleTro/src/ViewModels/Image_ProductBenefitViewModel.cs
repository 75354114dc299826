/*
 * Shows a single image with a title on its own page. The image path and title arrive as the
 * "Image" and "Title" navigation parameters and are exposed as bindable properties. A command
 * takes the user back, and leaving the page resets the zoom on the view's static instance.
 */
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.ViewModels
{
    public class Image_ProductBenefitViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        public DelegateCommand OnClickToAddCommand { get; set; }

        public Image_ProductBenefitViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            OnClickToAddCommand = new DelegateCommand(OnClickToAdd);            
        }


        /// <summary>
        /// This handler is bound to OnClickToAddCommand, and its only action is navigating back to
        /// the previous page.
        /// </summary>
        private async void OnClickToAdd()
        {
            _navigationService.GoBackAsync();
        }

        private string _Title;
        private string _ImagenRutaAbs;

        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        public string ImagenRutaAbs
        {
            get { return _ImagenRutaAbs; }
            set { SetProperty(ref _ImagenRutaAbs, value); }
        }

        public BenefitsCommerce BenefitsCommerceSelected { get; set; }

        /// <summary>
        /// Each value is applied only when its key is present, so a missing key keeps the previous
        /// value. The casts expect string values.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["Image"] != null)
            {
                ImagenRutaAbs = (string)parameters["Image"];
            }
            if (parameters["Title"] != null)
            {
                Title = (string)parameters["Title"];
            }
        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // The zoom is reset through the page's static instance before base handling runs,
            // which requires that the view has already been created.
            Views.Image_ProductBenefit.instance.RestoreZoom();
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
    }
}
