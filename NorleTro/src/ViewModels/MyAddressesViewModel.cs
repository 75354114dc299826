/*
 * Lists the user's addresses and lets them pick, create, edit or delete one. The constructor
 * starts loading the list without waiting for it. Tapping an address stores it in the app-wide
 * App.CurrentIDDireccion, which the mixed-payment order reads for its delivery address. Deleting
 * asks for confirmation and then reloads through Update, which clears that selection if the
 * address is gone. Analytics events are tracked before navigation or deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Essentials;

namespace NorleTro.ViewModels
{
    public class MyAddressesViewModel : BindableBase
    {
        #region Parameters 
        private readonly IPageDialogService _dialogService;

        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        private List<AddressObj> _listAddress;
        public List<AddressObj> ListAddress
        {
            get => _listAddress;
            set => SetProperty(ref _listAddress, value);
        }

        private AddressObj _addressSelected;
        public AddressObj AddressSelected
        {
            get => _addressSelected;
            set => SetProperty(ref _addressSelected, value);
        }

        private bool _isVisibleBtnCOntinuar;
        public bool IsVisibleBtnContinuar
        {
            get => _isVisibleBtnCOntinuar;
            set => SetProperty(ref _isVisibleBtnCOntinuar, value);
        }

        public DelegateCommand SelectedAddress { get; set; }
        public DelegateCommand CreateAddressCommand { get; set; }
        public DelegateCommand AddressEditCommand { get; set; }
        public DelegateCommand AddressDeleteCommand { get; set; }
        public DelegateCommand ContinueSelectedAddress { get; set; }

        #endregion Parameters

        #region Constructors
        public MyAddressesViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;

            // The continue button stays hidden until OnItemTapped records a selection.
            IsVisibleBtnContinuar = false;
            SelectedAddress = new DelegateCommand(ItemSelect);
            CreateAddressCommand = new DelegateCommand(CrearDireccion);
            // Both commands open AddressCreate; editing a specific address goes through
            // EditarDireccion, which passes the item along.
            AddressEditCommand = new DelegateCommand(CrearDireccion);
            ContinueSelectedAddress = new DelegateCommand(Continue);

            // The list is assigned whenever the task completes, without awaiting it. If the load
            // fails, a.Result throws inside the continuation and ListAddress stays unset.
            DataAccess.DataAccess.GetAddressUser(App.CurrentUserAccount.AccountId).ContinueWith(a =>
            {
                ListAddress = a.Result;
            });
        }
        #endregion Constructors
        #region Methods

        private async void ItemSelect()
        {
            var selected = SelectedAddress;
        }

        private async void CrearDireccion()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>{
                {"kParameterContentType", "Direccion"},
                {"ParameterTarget", "mis_direcciones"},
                {"ParameterLocation", "general"},
                {"ParameterType", "btn"},
                {"ParameterText", "agregar_direccion"},
                {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
            });
            await _navigationService.NavigateAsync("AddressCreate");
        }
        public void EditarDireccion(AddressObj LastTappedItem)
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>{
                {"kParameterContentType", "Mis Direcciones"},
                {"ParameterTarget", "mis_direcciones"},
                {"ParameterLocation", "general"},
                {"ParameterType", "btn"},
                {"ParameterText", "editar"},
                {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
            });
            var navParameters1 = new NavigationParameters();
            // AddressEditPage receives the tapped address under "ObjetoDireccion".
            navParameters1.Add("ObjetoDireccion", LastTappedItem);
            _navigationService.NavigateAsync("AddressEditPage", navParameters1);
        }
        public async void OnItemTapped(AddressObj LastTappedItem)
        {
            // Besides the app-wide selection, the street and department are copied into the
            // signed-in user record.
            App.CurrentIDDireccion = LastTappedItem;
            App.CurrentUserAccount.User.Address = LastTappedItem.Direccion;
            App.CurrentUserAccount.User.City = LastTappedItem.Departamento;
            IsVisibleBtnContinuar = true;
        }

        public void Continue()
        {
            // Nothing is passed back; the choice already lives in App.CurrentIDDireccion.
            _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Reloads the list after a change. When no addresses are left, or the selected address is
        /// no longer listed, the selected address is cleared so orders fall back to the establishment's address.
        /// </summary>
        public async void Update()
        {
            App.Instance.ShowPopupLoading();
            ListAddress = await DataAccess.DataAccess.GetAddressUser(App.CurrentUserAccount.AccountId);
            if(ListAddress.Count() == 0 || (App.CurrentIDDireccion != null && !ListAddress.Any(d => d.IDDireccion == App.CurrentIDDireccion.IDDireccion))){
                App.CurrentIDDireccion = null;
            }
            App.Instance.HidePopup();
        }

        /// <summary>
        /// The returned task completes as soon as the dialog is shown; the deletion itself happens
        /// later, in the dialog callback.
        /// </summary>
        public async Task DeleteDireccion(AddressObj LastTappedItem)
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>{
                {"kParameterContentType", "Mis Direcciones"},
                {"ParameterTarget", "mis_direcciones"},
                {"ParameterLocation", "general"},
                {"ParameterType", "btn"},
                {"ParameterText", "eliminar"},
                {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
            });
            var p = new DialogParameters();
            p.Add("Title", "¡Se eliminará la dirección!");
            p.Add("Message", "¿Estas seguro de eliminar la dirección?");
            p.Add("SVGImage", "resource://NorleTro.Images.imagesalert.png");
            _PopUpService.ShowDialog("PopUp_DosBotones", p, async (result) =>
            {
                // Only a "result" parameter of true deletes; cancelling closes the dialog and does
                // nothing.
                if (result.Parameters.GetValue<bool>("result") == true)
                {
                    App.Instance.ShowPopupLoading();
                    ResponseDireccion respon = await DataAccess.DataAccess.DeleteDireccion(new objDeleteDireccion
                    {
                        IDCuenta = App.CurrentAccount.IDCuenta,
                        IDDireccion = LastTappedItem.IDDireccion
                    });
                    App.Instance.HidePopup();
                    // An IDCodigo of 0 means the server deleted the address, so the list is
                    // reloaded and the selection is checked again.
                    if (respon.IDCodigo == 0)
                    {
                        Update();
                    }
                    else
                    {
                        var errorParameters = new DialogParameters();
                        errorParameters.Add("Message", respon.Mensaje);
                        errorParameters.Add("Button", "Cerrar");
                        errorParameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", errorParameters, CloseDialogCallback);
                    }
                }
            });
        }
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        #endregion Methods
    }
}
