/*
 * Backs the no-connection screen with two commands. One pauses for two seconds and then closes the
 * app through the platform IUtility service. The other re-checks connectivity, stores the result
 * in the shared App.IsInternetConection flag, and then either navigates to LoginPage or shows a
 * generic error popup.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using NorleTro.Controls;
using NorleTro.Helpers;
using Xamarin.Forms;
namespace NorleTro.ViewModels
{
    public class NoInternetConnectionViewModel : BindableBase

    {
        public DelegateCommand NavToExitCommand { get; }
        public DelegateCommand NavToLoginPageCommand { get; }
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        public NoInternetConnectionViewModel(INavigationService navigationService, IDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _PopUpService = PopUpService;
            _dialogService = dialogService;
            NavToExitCommand = new DelegateCommand(NavigateToExit);
            NavToLoginPageCommand = new DelegateCommand(NavigateToLoginPage);
        }

        private async void NavigateToExit()
        {
            // Waits 2000 ms before asking the platform to close the app.
            await Task.Delay(2000);
            DependencyService.Get<IUtility>().CloseApp();


        }

        private async void NavigateToLoginPage()
        {
            // Refreshes the shared flag from the connectivity plugin, so other code reading it
            // sees the result of this retry.
            App.IsInternetConection = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            if (App.IsInternetConection)
            { await _navigationService.NavigateAsync("LoginPage"); }
            else
            {
                DialogParameters dialogp = new DialogParameters();
                dialogp.Add("Message", "Sin conexión a internet.");
                dialogp.Add("Button", "Aceptar");
                dialogp.Add("SVGImage", "SVGError.svg");
                // The popup has no close callback, so the user stays on this screen and can retry.
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogp);
            }
        }

       

    }
}
