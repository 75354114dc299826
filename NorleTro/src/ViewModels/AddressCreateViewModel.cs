/*
 * Backs a form that creates an address for the current account. The constructor starts the
 * department and address-type requests, and their continuations fill the lists when they finish.
 * The view must call getCiudades after a department is chosen so the city list loads for that
 * department. SaveData checks the required fields, builds an AddressObj from the selections, posts
 * it and goes back on success. Failures inside continuations reach the generic error popup through
 * ShowUnexpectedError, which moves the call onto the main thread.
 */
using System;
using System.Collections.Generic;

using NorleTro.Models;

using Prism.Mvvm;
using Xamarin.Forms;
using Prism.Navigation;
using NorleTro.Helpers;
using NorleTro.DataAccess;
using Newtonsoft.Json;
using NorleTro.Services;
using NorleTro.Views;
using Prism.Services;
using Prism.Commands;
using Prism.Services.Dialogs;
using NorleTro;
using NorleTro.Util;

namespace NorleTro.ViewModels
{
    public class AddressCreateViewModel : BindableBase
    {

        //APIS
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;


        //VARIABLES

        // pais
        private bool _isVisiblePais;
        /// <summary>
        /// Copied once from App.CurrentProgram.EsMultiPais in the constructor and never changed
        /// afterwards.
        /// </summary>
        public bool IsVisiblePais
        {
            get { return _isVisiblePais; }
            set
            {
                SetProperty(ref _isVisiblePais, value);
            }
        }

        // Departamento
        private List<Ciudades> _listaDepartamentos;
        /// <summary>
        /// Uses the Ciudades type for departments too. Its Codigo is the key later sent to
        /// GetCiudadesAddress.
        /// </summary>
        public List<Ciudades> ListaDepartamentos
        {
            get { return _listaDepartamentos; }
            set
            {
                SetProperty(ref _listaDepartamentos, value);
            }
        }

        private Ciudades _DepartamentoSelected;
        /// <summary>
        /// Setting this does not reload the cities by itself, so getCiudades has to be called after
        /// it. SaveData reads its Descripcion without a null check.
        /// </summary>
        public Ciudades DepartamentoSelected
        {
            get { return _DepartamentoSelected; }
            set
            {
                SetProperty(ref _DepartamentoSelected, value);
            }
        }


        //ciudad
        private List<Ciudades> _listaCiudades;
        /// <summary>
        /// getCiudades resets this to an empty list first and replaces it when the request
        /// completes.
        /// </summary>
        public List<Ciudades> ListaCiudades
        {
            get { return _listaCiudades; }
            set
            {
                SetProperty(ref _listaCiudades, value);
            }
        }

        private Ciudades _ciudadSelected;
        /// <summary>
        /// Its Codigo must be a numeric string, because SaveData parses it with int.Parse.
        /// </summary>
        public Ciudades CiudadSelected
        {
            get { return _ciudadSelected; }
            set
            {
                SetProperty(ref _ciudadSelected, value);
            }
        }

        // direccion
        private string _direccion;
        public string Direccion
        {
            get { return _direccion; }
            set
            {
                SetProperty(ref _direccion , value);
            }
        }

        // barrio
        private string _barrio;
        public string Barrio
        {
            get { return _barrio; }
            set
            {
                SetProperty(ref _barrio, value);
            }
        }

        // dataExtra
        private string _dataExtra;
        public string DataExtra
        {
            get { return _dataExtra; }
            set
            {
                SetProperty(ref _dataExtra, value);
            }
        }

        // tipo direccion
        private List<TipoDireccion> _listaTiposDireccion;
        public List<TipoDireccion> ListaTiposDireccion
        {
            get { return _listaTiposDireccion; }
            set
            {
                SetProperty(ref _listaTiposDireccion, value);
            }
        }

        private TipoDireccion _TipoDireccionSelected;
        /// <summary>
        /// Its Codigo is sent twice: parsed as the int IDTipoDireccion and as the raw string
        /// CodTipoDireccion.
        /// </summary>
        public TipoDireccion TipoDireccionSelected
        {
            get { return _TipoDireccionSelected; }
            set
            {
                SetProperty(ref _TipoDireccionSelected, value);
            }
        }



        //COMANDOS
        public DelegateCommand SaveCommand { get; set; }

        public AddressCreateViewModel (INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {

            // App.CurrentProgram and App.CurrentUserAccount must both be set before construction,
            // because both are read here and below.
            IsVisiblePais = App.CurrentProgram.EsMultiPais;
            _PopUpService = PopUpService;

            _navigationService = navigationService;
            _dialogService = dialogService;

            // se trae la lista de ciudades
            App.Instance.ShowPopupLoading();

            // Results arrive on a worker thread. SetProperty raises the change there, and a
            // faulted task shows the generic error popup instead of filling the list.
            DataAccess.DataAccess.GetDepartamentosAddress(App.CurrentUserAccount.User.IDCountry).ContinueWith((a) =>
            {
                if (a.IsFaulted || a.IsCanceled)
                {
                    ShowUnexpectedError();
                    return;
                }
                ListaDepartamentos = a.Result; 
            });

            // se trae la lista de tipo de direcciones
            DataAccess.DataAccess.GetTypeAddress(App.CurrentProgram.IdPrograma).ContinueWith((a) =>
            {
                // Same fault handling as the department request, so either request can show the
                // error popup on its own.
                if (a.IsFaulted || a.IsCanceled)
                {
                    ShowUnexpectedError();
                    return;
                }
                ListaTiposDireccion = a.Result;
            });


            // Runs right after both requests start, without waiting for them, so the lists may
            // fill in after the popup is gone.
            App.Instance.HidePopup();

            SaveCommand = new DelegateCommand(SaveData);
        }

        /// <summary>
        /// Looks up cities by the department Codigo and a country id. Multi-country programs
        /// convert the user's IDCountry, so "3" becomes 3, and other programs use the program's
        /// IdPais. With no department selected the list stays empty. The catch only sees errors
        /// raised while starting the request, such as a failed conversion; errors inside the task
        /// go to ShowUnexpectedError.
        /// </summary>
        public void getCiudades()
        {

            try
            {
                ListaCiudades = new List<Ciudades>();
                if (DepartamentoSelected != null)
                {
                    DataAccess.DataAccess.GetCiudadesAddress(DepartamentoSelected.Codigo, App.CurrentProgram.EsMultiPais ? Convert.ToInt32(App.CurrentUserAccount.User.IDCountry) : App.CurrentProgram.IdPais).ContinueWith((f) =>
                    {
                        if (f.IsFaulted || f.IsCanceled)
                        {
                            ShowUnexpectedError();
                            return;
                        }
                        ListaCiudades = f.Result;
                    });
                }
            }
            catch (Exception ex)
            {

                var parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

            }
        }

        #region Guardar Dirección
        private async void SaveData()
        {
            bool Validacion = true;
            // The city is required only for multi-country programs, while the address type and
            // street text are always required. Department, neighbourhood and extra data are not
            // checked.
            if (App.CurrentProgram.EsMultiPais && CiudadSelected == null)
            {
                Validacion = false;
            }

            if (TipoDireccionSelected == null)
            {
                Validacion = false;
            }
            if (string.IsNullOrEmpty(Direccion))
            {
                Validacion = false;
            }

            if (Validacion)
            {
                App.Instance.ShowPopupLoading();
                try
                {
                    // The coordinates are fixed at 0 and the address is always marked as the main
                    // one. A non-numeric type or city code makes int.Parse throw, and the catch
                    // below reports it.
                    var directionObj = new AddressObj()
                    {
                        IDCuenta = App.CurrentAccount.IDCuenta,
                        IDTipoDireccion = int.Parse(TipoDireccionSelected.Codigo),
                        IDCiudad = int.Parse(CiudadSelected.Codigo),
                        Direccion = Direccion,
                        Departamento = DepartamentoSelected.Descripcion,
                        Ciudad = CiudadSelected.Descripcion,
                        CodTipoDireccion = TipoDireccionSelected.Codigo,
                        Latitud= 0.0f,
                        Longitud=0.0f,
                        Barrio = Barrio,
                        DataAdicional= DataExtra,
                        Principal = true,
                    };

                    ResponseDireccion direccion = await DataAccess.DataAccess.PostCreateDireccion(directionObj);
                    App.Instance.HidePopup();
                    // Only IDCodigo 0 leaves the page. Any other code keeps the form open and
                    // shows an error message.
                    if (direccion.IDCodigo == 0 ) 
                    {
                        await _navigationService.GoBackAsync();
                        
                    }
                    else
                    {
                        ShowUnexpectedError();
                    }
                    
                }
                catch (Exception ex)
                {
                    App.Instance.HidePopup();

                    // The full exception goes to the console, and only its Message goes to the
                    // user.
                    System.Console.WriteLine("*** Esto es un error: " + ex);
                    var parameters = new DialogParameters();
                    parameters.Add("Message", ex.Message);
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                }


            }
            else 
            {
                // One combined message covers any missing field, and the form keeps what has been
                // entered.
                var parameters = new DialogParameters();
                parameters.Add("Message", "Todos los campos son obligatorios");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }

        }
        #endregion
        /// <summary>
        /// Does nothing, so closing an error dialog leaves the user on the form.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
           
        }

        /// <summary>
        /// Continuations run on worker threads, so the alert is posted to the main thread before it
        /// touches the UI.
        /// </summary>
        private void ShowUnexpectedError()
        {
            Device.BeginInvokeOnMainThread(() => CallAlert.CallAlertDefault("Ha ocurrido un error inesperado", CloseDialogCallback, _PopUpService));
        }


        /// <summary>
        /// Converts idPais to int and loads that country's departments. The list is reset to empty
        /// first and replaced only by a non-null result. The try covers only the synchronous part,
        /// such as Convert.ToInt32 failing, because the continuation runs later outside it.
        /// </summary>
        private void GetDepartamentos(string idPais)
        {

            try
            {
                DataAccess.DataAccess.GetDepartamentos(Convert.ToInt32(idPais)).ContinueWith((f) =>
                {
                    ListaDepartamentos = new List<Ciudades>();
                    if (f != null)
                    {
                        if (f.Result != null)
                        {
                            ListaDepartamentos = f.Result;
                        }
                    }
                });
            }
            catch (Exception ex)
            {

                var parameters = new DialogParameters();
                parameters.Add("Message", "Ha ocurrido un error inesperado");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

            }
        }
    }
}
