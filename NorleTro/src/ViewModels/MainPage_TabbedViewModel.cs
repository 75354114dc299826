/*
 * Backs the tabbed main page: the constructor keeps Prism's navigation and dialog services and
 * publishes the new instance through a static field, and both navigation callbacks do nothing.
 */
using Prism.Services.Dialogs;
using v =NorleTro ;
using Prism.Navigation;
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    public class MainPage_TabbedViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Reassigned by every construction, so it refers to the most recently built view model and
        /// stays null until one exists.
        /// </summary>
        public static MainPage_TabbedViewModel Instance;

        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;

        public MainPage_TabbedViewModel(INavigationService navigationService, IDialogService dialogService)
        {
            
            Instance = this;

            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            
        }
    }
}
