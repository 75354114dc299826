/*
 * When navigated to with a SelectedProduct parameter, shows that product in the
 * PopUp_productDetailPage dialog and then goes back as soon as the dialog closes. Without that
 * parameter, the page stays as it is.
 */
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using NorleTro.Models.Rest;

namespace NorleTro.ViewModels
{
    public class BlankPageViewModel : BindableBase, INavigationAware
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;

        public BlankPageViewModel(INavigationService navigationService, IDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        private CatalogAwards _selectedProduct;

        public CatalogAwards SelectedProduct {
            get { return _selectedProduct; }
            set { SetProperty(ref _selectedProduct, value); }
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {

            if(parameters["SelectedProduct"] != null)
            {
                SelectedProduct = (CatalogAwards)parameters["SelectedProduct"];

                DialogParameters paramDialog = new DialogParameters
                {
                    { "SelectedProduct", SelectedProduct }
                };
                // The same product object is forwarded to the dialog under the same key.
                _dialogService.ShowDialog("PopUp_productDetailPage", paramDialog, CloseDialogCallback);
            }
        }
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
            // Any dialog result leads back to the previous page, and the returned task is not
            // awaited.
            _navigationService.GoBackAsync();
        }
    }
}
