/*
 * Drives a form for adding or editing an address. OnNavigatedTo takes "SelectedAddress" from the
 * navigation parameters, and a null value puts the form in add mode. Inicializar then loads
 * cities, address types and phone types from DataAccess behind a loading popup. For an existing
 * address it preselects the matching list entries by ID; for a new one it creates an empty
 * LstDireccione. SendCommand runs ValidateForm, which stops at the first missing field with an
 * error popup. When every field passes, it shows an alert and goes back with Reload set to true.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static NorleTro.DataAccess.DataAccess;

namespace NorleTro.ViewModels
{
    using Controls;
    using Models.Rest;

    public class EditAddressPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
     
        /// <summary>
        /// The address bound to the form; ValidateForm reads its Direccion, Barrio and Telefono1
        /// fields.
        /// </summary>
        private LstDireccione _address;
        private List<DatosGeneral> _addresses,_cities,_phoneTypes;
        private DatosGeneral _selectedCity, _selectedPhoneType, _selectedTypeAddress;
        private string _title;
        private readonly IDialogService _PopUpService;

        /// <summary>
        /// IsNew starts as true; OnNavigatedTo overwrites it from the navigation parameter.
        /// </summary>
        public EditAddressPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService, IDialogService PopUpService)
        {
            IsNew = true;
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            SendCommand = new DelegateCommand(OnSend);


        }

        /// <summary>
        /// async void, so OnNavigatedTo returns before the loads finish. The three lists are loaded
        /// one after another and assigned before the Get* lookups run, because those lookups search
        /// the lists.
        /// </summary>
        public async void Inicializar()
        {
            try
            {
                // HidePopup is called on both the success path and in the catch, so the loading
                // popup closes whether the loads succeed or throw.
                App.Instance.ShowPopupLoading(false);
                Cities = await DataAccess.DataAccess.GetCities();
                Addresses = await DataAccess.DataAccess.GetAddressType();
                PhoneTypes = await DataAccess.DataAccess.GetPhoneTypes();
                App.Instance.HidePopup();
                if (!IsNew)
                {

                    Title = "Editar Dirección";
                    // Find returns null when no loaded entry has the stored ID, which leaves that
                    // picker empty and makes ValidateForm reject the form until the user chooses a
                    // value.
                    SelectedPhoneType = GetPhoneType(Address.IDTipoTelefono1);
                    SelectedTypeAddress = GetAddressType(Address.IDTipoDireccion);
                    SelectedCity = GetCityType(Address.IDCiudad);

                }
                else
                {
                    Title = "Agregar Nueva Dirección";
                    // A new address starts with IDDireccion -1 and blank fields, so each required
                    // field must be filled before ValidateForm passes.
                    Address = new LstDireccione
                    {
                        IDDireccion = -1
                    };
                }
            }
            catch (Exception e)
            {
                App.Instance.HidePopup();
                DialogParameters popupParameters = new DialogParameters();
                popupParameters.Add("Message", e.Message);
                popupParameters.Add("Button", "Aceptar");
                popupParameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters);
            }




        }
        public bool IsNew { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public LstDireccione Address
        {
            get => _address;
            set => SetProperty(ref _address, value);
        }

        public List<DatosGeneral> Cities
        {
            get => _cities;
            set => SetProperty(ref _cities, value);
        }
        public List<DatosGeneral> Addresses
        {
            get => _addresses;
            set => SetProperty(ref _addresses, value);
        }
        public List<DatosGeneral> PhoneTypes
        {
            get => _phoneTypes;
            set => SetProperty(ref _phoneTypes, value);
        }

        public DatosGeneral SelectedCity
        {
            get => _selectedCity;
            set => SetProperty(ref _selectedCity, value);
        }
        public DatosGeneral SelectedTypeAddress
        {
            get => _selectedTypeAddress;
            set => SetProperty(ref _selectedTypeAddress, value);
        }
        public DatosGeneral SelectedPhoneType
        {
            get => _selectedPhoneType;
            set => SetProperty(ref _selectedPhoneType, value);
        }
        public DelegateCommand SendCommand { get; set; }

        /// <summary>
        /// Does nothing more when validation fails, because ValidateForm has already shown the
        /// popup. On success it shows an alert with an empty title and message, then passes Reload
        /// = true back to the previous page.
        /// </summary>
        private async void OnSend()
        {
            if (await ValidateForm())
            {
                await _dialogService.DisplayAlertAsync(string.Empty, "", "Aceptar");
                NavigationParameters queryParameters = new NavigationParameters();
                queryParameters.Add("Reload", true);
                await _navigationService.GoBackAsync(queryParameters);
            }
        }
       
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // A null SelectedAddress means add mode; Inicializar then replaces Address with a new
            // object.
            Address = (LstDireccione)parameters["SelectedAddress"];
            IsNew = (Address == null);          
            Inicializar();
        }
        /// <summary>
        /// Needs PhoneTypes loaded first. Returns the first entry with a matching IDCodigo, or null
        /// if none matches.
        /// </summary>
        public DatosGeneral GetPhoneType(int idTipoTelefono)
        {
            return PhoneTypes.Find(p => p.IDCodigo == idTipoTelefono);
        }
        public DatosGeneral GetCityType(int idCiudad)
        {
            return Cities.Find(c => c.IDCodigo == idCiudad);
        }
        public DatosGeneral GetAddressType(int idTipoDireccion)
        {
            return Addresses.Find(a => a.IDCodigo == idTipoDireccion);
        }
        /// <summary>
        /// Checks the fields in a fixed order: address type, city, address, neighbourhood, phone
        /// type, then phone. It returns false at the first failure, so only one popup appears per
        /// attempt. Nothing is awaited, so the result is known at once.
        /// </summary>
        public async Task<bool> ValidateForm()
        {

            if (SelectedTypeAddress == null)
            {
                DialogParameters popupParameters1 = new DialogParameters();
                popupParameters1.Add("Message", "El campo Tipo Dirección es requerido.");
                popupParameters1.Add("Button", "Aceptar");
                popupParameters1.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters1, CloseDialogCallback);
                return false;
            }
            if (SelectedCity == null)
            {
                DialogParameters popupParameters1 = new DialogParameters();
                popupParameters1.Add("Message", "El campo Ciudad es requerido.");
                popupParameters1.Add("Button", "Aceptar");
                popupParameters1.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters1, CloseDialogCallback);
                return false;
            }
            // IsNullOrEmpty treats whitespace-only text as filled in, so a value of spaces passes
            // this check.
            if (string.IsNullOrEmpty(Address.Direccion))
            {
                DialogParameters popupParameters1 = new DialogParameters();
                popupParameters1.Add("Message", "El campo Dirección es requerido.");
                popupParameters1.Add("Button", "Aceptar");
                popupParameters1.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters1, CloseDialogCallback);

                return false;
            }
            if (string.IsNullOrEmpty(Address.Barrio))
            {
                DialogParameters popupParameters1 = new DialogParameters();
                popupParameters1.Add("Message", "El campo Barrio es requerido.");
                popupParameters1.Add("Button", "Aceptar");
                popupParameters1.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters1, CloseDialogCallback);

                return false;
            }

            if (SelectedPhoneType == null)
            {
                DialogParameters popupParameters1 = new DialogParameters();
                popupParameters1.Add("Message", "El campo Tipo Teléfono es requerido.");
                popupParameters1.Add("Button", "Aceptar");
                popupParameters1.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters1, CloseDialogCallback);
                return false;
            }
            if (string.IsNullOrEmpty(Address.Telefono1))
            {

                DialogParameters popupParameters1 = new DialogParameters();
                popupParameters1.Add("Message", "El campo Teléfono es requerido.");
                popupParameters1.Add("Button", "Aceptar");
                popupParameters1.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters1, CloseDialogCallback);


                return false;
            }

            return true;
        }

        /// <summary>
        /// Close callback shared by every validation popup; it does nothing, so the form stays open
        /// for correction.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

    }
}
