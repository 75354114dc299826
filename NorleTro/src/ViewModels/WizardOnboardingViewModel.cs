using Prism.Navigation;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// View model of WizardOnboarding, shown once before sign-in: the onboarding slides of
    /// OnBoardingPageViewModel, which loads the program's slides when it is made.
    /// </summary>
    public class WizardOnboardingViewModel : OnBoardingPageViewModel
    {
        public WizardOnboardingViewModel(INavigationService navigationService, IDialogService dialogService, IDialogService PopUpService)
            : base(navigationService, dialogService, PopUpService)
        {
        }

        /// <summary>
        /// Each appearance starts at the first slide.
        /// </summary>
        public void LoadData()
        {
            Position = 0;
        }
    }
}
