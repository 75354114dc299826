/*
 * Feeds the onboarding carousel. The constructor starts an asynchronous fetch of the current
 * program's slides, sorts them by Orden and adds them to Data on the main thread, so the view sees
 * them arrive through collection-change notifications after the page is built. NextCommand moves
 * the bound Position forward and wraps back to the first slide. NavToRegisterPageCommand resets
 * navigation to the login flow. App.CurrentProgram must already be set when the view model is
 * constructed, because its IdPrograma is read right away.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System.Collections.ObjectModel;
using System.Linq;
using NorleTro.Models;
using Xamarin.Forms;
using Prism.AppModel;
using Microsoft.AppCenter.Crashes;

namespace NorleTro.ViewModels
{
    public class OnBoardingPageViewModel : BindableBase
    {
        readonly IPageDialogService _dialogService;
        readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        public DelegateCommand NavToRegisterPageCommand { get; }
        public DelegateCommand NextCommand { get; }

        /// <summary>
        /// Slides bound to the carousel. The collection is created once in the constructor and
        /// filled later, so the view should bind to this same instance rather than expect the
        /// property to be replaced.
        /// </summary>
        private ObservableCollection<objWizard> _Data;
        public ObservableCollection<objWizard> Data
        {
            get => _Data;
            set => SetProperty(ref _Data, value);
        }

        /// <summary>
        /// Index of the visible slide. It is two-way with the view and is changed by Next, so
        /// swipes and the Next command share one value.
        /// </summary>
        private int _Position;
        public int Position
        {
            get => _Position;
            set => SetProperty(ref _Position, value);
        }

        /// <summary>
        /// Only the navigation service is kept. The load below returns immediately, so Data is
        /// empty when construction finishes.
        /// </summary>
        public OnBoardingPageViewModel(INavigationService navigationService, IDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            NavToRegisterPageCommand = new DelegateCommand(NavigateToLoginPage);
            NextCommand = new DelegateCommand(Next);

            #region Wizard
            Data = new ObservableCollection<objWizard>();
           
            // ContinueWith runs on a thread-pool thread. Reading rest.Result there rethrows any
            // failure of the fetch, wrapped in an AggregateException.
            DataAccess.DataAccess.GetOnBoarding(App.CurrentProgram.IdPrograma).ContinueWith(rest =>
            {
                // ObservableCollection changes raise UI notifications, so the adds are marshalled
                // to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Orden decides the slide order regardless of the order the data source
                    // returns. ImagenUrl, Titulo and SubTitulo map to NameIMG, Titulo and Texto.
                    foreach (var item in rest.Result.OrderBy(a => a.Orden).ToList())
                    {
                        Data.Add(new objWizard
                        {
                            NameIMG = item.ImagenUrl,
                            Titulo = item.Titulo,
                            Texto = item.SubTitulo

                        });
                    }
                });
            });
            #endregion
        }

        /// <summary>
        /// Cycles Position through the slides. With 3 slides: 0→1, 1→2, then at 2 the test 2 &gt; 2
        /// fails and it returns to 0. With no slides, -1 &gt; 0 fails and Position stays 0.
        /// </summary>
        private void Next()
        {
            if(Data.Count() - 1 > Position)
            {
                Position += 1;
            }
            else
            {
                Position = 0;
            }
        }

        /// <summary>
        /// Bound to NavToRegisterPageCommand, but it resets the stack to the login flow. Any
        /// exception from the reset is caught and ignored, so nothing reaches the UI.
        /// </summary>
        private async void NavigateToLoginPage()
        {
            try
            {
                App.Instance.ClearNavigationToLogin();
            }
            catch (System.Exception)
            {

            }
        }
    }
}
