/*
 * Loads the signed-in user's saved addresses into AddressList and opens EditAddressPage, either
 * without parameters or with the tapped address. The constructor starts the first load. Returning
 * with Reload set to true swaps in a new empty list before loading again, so the same items are
 * not appended twice.
 */
using Xamarin.Essentials;
using System;
using Xamarin.Forms;
using NorleTro.Models.Custom;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using Rg.Plugins.Popup.Services;
using Prism.Services;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Prism.Commands;
using Prism.Mvvm;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using NorleTro.DataAccess;
using System.Collections.Specialized;

namespace NorleTro.ViewModels
{
    public class UpdateAddressPageViewModel: ViewModelBase
	{
        readonly INavigationService _navigationService;
        private LstDireccione _adress;
        private IDialogService _PopUpService;
        private ObservableRangeCollection<LstDireccione> _adressList;
        readonly IPageDialogService _dialogService;
        public UpdateAddressPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
            AddAdressCommand = new DelegateCommand(OnAddAdress);
            // The list is created before Inicializar runs, because the load appends to it and the
            // constructor does not wait for that async call.
            AddressList = new ObservableRangeCollection<LstDireccione>();
            Inicializar();          
        }

        async void Inicializar()
        {
			try
			{
                App.Instance.ShowPopupLoading(false);
                // Credentials and ids are read from Settings and Constants each time the load
                // runs, so a reload uses their current values.
                DireccionUsuario DireccionUsuarios = await DataAccess.DataAccess.GetDirecciones(new GetCuentaLeer
                {
                    Usuario = Settings.UserName,
                    Password = Settings.Password,
                    SessionID = Settings.SessionId,
                    IDRoleAutenticado = Constants.IdRoleAutenticado,
                    IDTipoEquipoOrigen = Constants.EquipoOrigen,
                    IDPersona = Settings.IdPersonaAutenticada,
                    IDPrograma = Constants.IdProgram
                });
                // AddRange appends to whatever the list already holds, which is why a reload
                // starts from a new collection.
                AddressList.AddRange(DireccionUsuarios.lstDirecciones, NotifyCollectionChangedAction.Add);
                App.Instance.HidePopup();
            }
			catch (Exception e)
			{
                // Any failure, including a reply without a list, hides the loading popup and shows
                // the exception message in the generic popup.
                App.Instance.HidePopup();
                DialogParameters popUp_Mensaje = new DialogParameters();
                popUp_Mensaje.Add("Message", e.Message);
                popUp_Mensaje.Add("Button", "Aceptar");
                popUp_Mensaje.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popUp_Mensaje);
            }
        }

        public LstDireccione SelectedAdress
        {
            get => _adress;
            set => SetProperty(ref _adress, value);
        }

        public ObservableRangeCollection<LstDireccione> AddressList
        {
            get => _adressList;
            set => SetProperty(ref _adressList, value);
        }

        public DelegateCommand AddAdressCommand { get; set; }
        public DelegateCommand ItemTappedCommand { get; set; }

        private void OnAddAdress() => _navigationService.NavigateAsync("EditAddressPage");

        private void OnItemTapped()
        {
            // SelectedAdress is passed as is under the "SelectedAddress" key, so the value is null
            // if nothing is selected.
            NavigationParameters navigationParams = new NavigationParameters
            {
                { "SelectedAddress", SelectedAdress }
            };
            _navigationService.NavigateAsync("EditAddressPage", navigationParams);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a bool true under "Reload" triggers a reload; a missing key, false or a value
            // of another type leaves the list unchanged.
            if (parameters["Reload"] is bool reload && reload)
            {
                AddressList = new ObservableRangeCollection<LstDireccione>();
                Inicializar();
            }
        }

    }
}
