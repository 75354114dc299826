namespace NorleTro.Views
{
    /// <summary>
    /// The onboarding page App.ClearNavigationToOnBoarding opens: WizardInicial's page (its XAML binds
    /// OnBoardingPageViewModel's slides and commands), under the name that takes that view model.
    /// </summary>
    public class OnBoardingPage : WizardInicial
    {
        public OnBoardingPage()
        {
            Prism.Mvvm.ViewModelLocator.SetAutowireViewModel(this, true);
        }
    }
}
