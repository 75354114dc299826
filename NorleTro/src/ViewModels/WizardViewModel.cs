using Prism.Navigation;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// View model of WizardInicial: the onboarding slides of OnBoardingPageViewModel.
    /// </summary>
    public class WizardViewModel : OnBoardingPageViewModel
    {
        public WizardViewModel(INavigationService navigationService, IDialogService dialogService, IDialogService PopUpService)
            : base(navigationService, dialogService, PopUpService)
        {
        }
    }
}
