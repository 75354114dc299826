/*
 * Edits one existing address. OnNavigatedTo receives the address, copies its free-text fields into
 * bindable properties and starts getInitialCiudades. getInitialCiudades loads departments, cities
 * and address types and preselects the entries that match the received address. While that load
 * runs, RecargaListaCiudades is false, so getCiudades does nothing; the flag turns true when the
 * load ends or fails. SaveCommand runs SaveData, which checks the required selections, sends the
 * edited address through DataAccess.UpdateDireccion and navigates back when the response code is
 * 0. Errors are reported through the generic popup dialog rather than thrown to the caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Services;
using Prism.Events;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;

using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Events;
using NorleTro.Views;
using Com.OneSignal.Abstractions;
using NorleTro.Util;

namespace NorleTro.ViewModels
{
    class AddressEditPageViewModel : BindableBase, INavigationAware
    {
        #region Fields
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        private bool _isVisiblePais;

        private List<Ciudades> _listaDepartamentos;
        private Ciudades _DepartamentoSelected;

        private List<Ciudades> _listaCiudades;
        private Ciudades _ciudadSelected;

        /// <summary>
        /// Address received on navigation. The department, city and type pickers are matched
        /// against its codes, and its IDDireccion identifies the record when saving.
        /// </summary>
        public AddressObj _objetoDireccion;
        private string _direccion;
        private string _barrio;
        private bool _principal;
        private string _dataExtra;

        private List<TipoDireccion> _listaTiposDireccion;
        private TipoDireccion _TipoDireccionSelected;

        /// <summary>
        /// Gate checked by getCiudades. It is false while getInitialCiudades fills and preselects
        /// the lists, and true once that load finishes or fails.
        /// </summary>
        private bool _recargaListaCiudades;


        #endregion

        #region Porperties
        /// <summary>
        /// True when the current program is multi-country. It is set once in the constructor and
        /// not changed anywhere else in this class.
        /// </summary>
        public bool IsVisiblePais
        {
            get => _isVisiblePais;
            set
            {
                SetProperty(ref _isVisiblePais, value);
            }
        }

        public List<Ciudades> ListaDepartamentos
        {
            get { return _listaDepartamentos; }
            set
            {
                SetProperty(ref _listaDepartamentos, value);
            }
        }
        public Ciudades DepartamentoSelected
        {
            get { return _DepartamentoSelected; }
            set
            {
                SetProperty(ref _DepartamentoSelected, value);
            }
        }

        public List<Ciudades> ListaCiudades
        {
            get { return _listaCiudades; }
            set
            {
                SetProperty(ref _listaCiudades, value);
            }
        }
        public Ciudades CiudadSelected
        {
            get { return _ciudadSelected; }
            set
            {
                SetProperty(ref _ciudadSelected, value);
            }
        }

        public AddressObj ObjetoDireccion
        {
            get { return _objetoDireccion; }
            set
            {
                SetProperty(ref _objetoDireccion, value);
            }
        }

        public string Direccion
        {
            get { return _direccion; }
            set
            {
                SetProperty(ref _direccion, value);
            }
        }

        public string Barrio
        {
            get { return _barrio; }
            set
            {
                SetProperty(ref _barrio, value);
            }
        }

        public bool Principal
        {
            get { return _principal; }
            set
            {
                SetProperty(ref _principal, value);
            }
        }

        public string DataExtra
        {
            get { return _dataExtra; }
            set
            {
                SetProperty(ref _dataExtra, value);
            }
        }


        public List<TipoDireccion> ListaTiposDireccion
        {
            get { return _listaTiposDireccion; }
            set
            {
                SetProperty(ref _listaTiposDireccion, value);
            }
        }
        public TipoDireccion TipoDireccionSelected
        {
            get { return _TipoDireccionSelected; }
            set
            {
                SetProperty(ref _TipoDireccionSelected, value);
            }
        }

        public bool RecargaListaCiudades
        {
            get { return _recargaListaCiudades; }
            set
            {
                SetProperty(ref _recargaListaCiudades, value);
            }
        }

        public DelegateCommand SaveCommand { get; set; }
        #endregion

        /// <summary>
        /// Stores the Prism services and wires SaveCommand. The address itself arrives later, in
        /// OnNavigatedTo.
        /// </summary>
        public AddressEditPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            try
            {
                IsVisiblePais = App.CurrentProgram.EsMultiPais;
                _PopUpService = PopUpService;
                _navigationService = navigationService;
                _dialogService = dialogService;
                
                SaveCommand = new DelegateCommand(SaveData);
            }
            catch (Exception ex)
            {
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", "Ha ocurrido un error inesperado");
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Reloads the city list for the selected department. It does nothing when no department is
        /// selected or while RecargaListaCiudades is false. It is async void, so callers cannot
        /// await it, and failures surface only as the popup.
        /// </summary>
        public async void getCiudades()
        {
            try
            {
                if (DepartamentoSelected != null && RecargaListaCiudades)
                {
                    // The country id is the user's IDCountry converted to int for a multi-country
                    // program, and otherwise the program's fixed IdPais. The list is assigned in a
                    // ContinueWith continuation once the request completes.
                    await DataAccess.DataAccess.GetCiudadesAddress(DepartamentoSelected.Codigo, App.CurrentProgram.EsMultiPais ? Convert.ToInt32(App.CurrentUserAccount.User.IDCountry) : App.CurrentProgram.IdPais).ContinueWith(f =>
                    {
                        ListaCiudades = f.Result;
                    });
                }
            }
            catch (Exception ex)
            {
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", "Ha ocurrido un error inesperado");
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Fills all three lists and preselects the entries that match ObjetoDireccion, keeping any
        /// selection that is already set. It must run after ObjetoDireccion is assigned, because
        /// the matching reads it.
        /// </summary>
        public async void getInitialCiudades()
        {
            try
            {
                // Kept off for the whole load, so getCiudades is ignored until the initial
                // selection is in place.
                RecargaListaCiudades = false;

                App.Instance.ShowPopupLoading(false);
                // Departments are looked up with the user's IDCountry as it is, unlike
                // getCiudades, which converts it or uses the program's country.
                ListaDepartamentos = await DataAccess.DataAccess.GetDepartamentosAddress(App.CurrentUserAccount.User.IDCountry);

                if (DepartamentoSelected == null)
                {
                    // A department matches when either its code or its description equals the
                    // stored Departamento text. The loop keeps the last match, so with two matches
                    // the later one wins, and with none the selection stays null.
                    foreach (var departamento in ListaDepartamentos.Where(departamento => departamento.Codigo.ToString() == ObjetoDireccion.Departamento.ToString() || departamento.Descripcion == ObjetoDireccion.Departamento.ToString()))
                    {
                        DepartamentoSelected = departamento;
                    }
                }
                

                if (DepartamentoSelected != null)
                {
                    // Cities load only when a department was found. This call passes no country,
                    // unlike getCiudades.
                    ListaCiudades = await DataAccess.DataAccess.GetCiudadesAddress(DepartamentoSelected.Codigo);
                }

                if (CiudadSelected == null)
                {
                    if (ListaCiudades != null && ListaCiudades.Count > 0)
                    {
                        // Cities are matched on code against IDCiudad, with both compared as
                        // strings; for example, code "11001" matches IDCiudad 11001. The last
                        // match wins, and with no match CiudadSelected stays null.
                        foreach (var ciudad in ListaCiudades.Where(ciudad => ciudad.Codigo.ToString() == ObjetoDireccion.IDCiudad.ToString()))
                        {
                            CiudadSelected = ciudad;
                        }
                    }
                }
                

                // Address types come from the current program rather than the country. The type
                // whose code matches IDTipoDireccion is preselected, with the last match winning.
                ListaTiposDireccion = await DataAccess.DataAccess.GetTypeAddress(App.CurrentProgram.IdPrograma);
                foreach (var tipodireccion in ListaTiposDireccion.Where(tipodireccion => tipodireccion.Codigo.ToString() == ObjetoDireccion.IDTipoDireccion.ToString()))
                {
                    TipoDireccionSelected = tipodireccion;
                }

                // If any step above throws, the catch block hides the loading popup and turns
                // city reloads back on.
                App.Instance.HidePopup();

                // Re-enabled only after all three selections have been set.
                RecargaListaCiudades = true;
            }
            catch (Exception ex)
            {
                // Same cleanup as the success path, so that neither the loading overlay nor the
                // city reload gate is left stuck.
                App.Instance.HidePopup();
                RecargaListaCiudades = true;
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", "Ha ocurrido un error inesperado");
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Empty callback passed to the generic popup; closing the popup does nothing else.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult) { }

        /// <summary>
        /// Validates the form, saves it and leaves the page on success. A city, an address type and
        /// a non-empty Direccion are required, while Barrio and DataExtra may be empty. Any missing
        /// field shows one combined message without contacting the server.
        /// </summary>
        private async void SaveData()
        {
            bool FormValido = true;
            

            if (CiudadSelected == null)
            {
                FormValido = false;
            }
            if (TipoDireccionSelected == null)
            {
                FormValido = false;
            }
            if (string.IsNullOrEmpty(Direccion))
            {
                FormValido = false;
            }
            if (FormValido)
            {
                // The loading overlay is shown only after validation passes, and every path below
                // hides it.
                App.Instance.ShowPopupLoading(false);
                try
                {

                    // Int32.Parse throws on non-numeric codes; a failure hides the loading popup
                    // and shows an error message.
                    ResponseDireccion response = await DataAccess.DataAccess.UpdateDireccion(new AddressObj()
                    {
                        IDDireccion = ObjetoDireccion.IDDireccion,
                        IDCuenta = App.CurrentAccount.IDCuenta,
                        IDTipoDireccion = Int32.Parse(TipoDireccionSelected.Codigo),
                        IDCiudad = Int32.Parse(CiudadSelected.Codigo),
                        Direccion = Direccion,
                        Barrio = Barrio,
                        Departamento = DepartamentoSelected.Descripcion,
                        Ciudad = CiudadSelected.Descripcion,
                        CodTipoDireccion = TipoDireccionSelected.SubCodigo,
                        Latitud = 0,
                        Longitud = 0,
                        DataAdicional = DataExtra,
                        Principal = Principal,
                        IDPersona = App.CurrentAccount.IDPersona,
                        Observaciones = "Actualizada desde el app"
                    });

                    App.Instance.HidePopup();

                    // An IDCodigo of 0 means the update succeeded, and GoBackAsync is started
                    // without being awaited. Any other code shows the server's Mensaje and keeps
                    // the user on the page to correct the data.
                    if (response.IDCodigo == 0)
                    {
                        _navigationService.GoBackAsync();
                    }
                    else
                    {
                        DialogParameters Param = new DialogParameters();
                        Param.Add("Message", response.Mensaje);
                        Param.Add("Button", "Aceptar");
                        Param.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
                    }
                }
                catch (Exception ex)
                {
                    App.Instance.HidePopup();
                    CallAlert.CallAlertDefault("Ha ocurrido un error inesperado", CloseDialogCallback, _PopUpService);
                }



            }
            else
            {
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", "Todos los campos son obligatorios");
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }
        }

        #region Navegación

        /// <summary>
        /// Nothing to release when leaving the page.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The value under "ObjetoDireccion" is cast to AddressObj. A wrongly typed value,
                // or any other exception in this block, is swallowed silently and leaves the form
                // unfilled.
                ObjetoDireccion = (AddressObj)parameters["ObjetoDireccion"];
                Direccion = ObjetoDireccion.Direccion;
                Barrio = ObjetoDireccion.Barrio;
                DataExtra = ObjetoDireccion.DataAdicional;
                Principal = ObjetoDireccion.Principal;

                // Started without being awaited, so the pickers fill after this method has
                // returned.
                getInitialCiudades();
                
                


            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        /// <summary>
        /// Loads departments for a country id given as text. Convert.ToInt32 throws on non-numeric
        /// text before any request is made, which ends in the error popup.
        /// </summary>
        private void GetDepartamentos(String idPais)
        {
            try
            {
                DataAccess.DataAccess.GetDepartamentos(Convert.ToInt32(idPais)).ContinueWith(f =>
                {
                    // Reset to an empty list first, so a null result leaves an empty list rather
                    // than the previous one.
                    ListaDepartamentos = new List<Ciudades>();
                    if (f != null && f.Result != null)
                    {
                        ListaDepartamentos = f.Result;
                    }
                });
            }
            catch (Exception ex)
            {
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", "Ha ocurrido un error inesperado");
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }
        }
    }
}
