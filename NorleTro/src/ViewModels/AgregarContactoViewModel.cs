/*
 * Adds a contact, a mobile number and an e-mail address, to the current account. OnNavigatedTo
 * starts llamarTipoIndicativoAsync, which loads the dialing-code list and preselects the user's
 * own area code, or the first entry if there is no match. RegisterCommand runs RegisterAsync,
 * which requires both fields, sends an EditContacto through DataAccess.AgregarContacto and
 * navigates back when the result code is 0. The IsInvalid flags switch the mobile and e-mail label
 * colors between the PrimaryColor resource and Constants.ErrorEntryColor.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    class AgregarContactoViewModel : BindableBase, INavigationAware
    {
        //Declaramos las variables que nos ayudaran a trabajar con datos o tomar caracteristicas
        #region Fields
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly Prism.Services.Dialogs.IDialogService _PopUpService;
        public ContactObj _objetoContacto;
        private string _correo;
        private string _telefono;
        private bool _principalCheck;
        private string _idContacto;
        private bool _isInvalidTipoIndicativo;
        private NorleTro.Models.IndicativeType _tipoIndicativo;
        private List<NorleTro.Models.IndicativeType> _tiposIndicativo;
        private bool _isInvalidEmail;
        private bool _isInvalidCelular;
        /// <summary>
        /// Both label colors start as the PrimaryColor application resource, so Application.Current
        /// must already hold that resource when the view model is created.
        /// </summary>
        private Xamarin.Forms.Color _colorLabelCelular = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
        private Xamarin.Forms.Color _colorLabelEmail = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
        #endregion

        #region Porperties
        public ContactObj ObjetoContacto
        {
            get { return _objetoContacto; }
            set
            {
                SetProperty(ref _objetoContacto, value);
            }
        }
        public string Correo
        {
            get { return _correo; }
            set
            {
                SetProperty(ref _correo, value);
            }
        }

        public string Telefono
        {
            get { return _telefono; }
            set
            {
                SetProperty(ref _telefono, value);
            }
        }
        public bool PrincipalCheck
        {
            get { return _principalCheck; }
            set
            {
                SetProperty(ref _principalCheck, value);
            }
        }
        public string IDContacto
        {
            get { return _idContacto; }
            set
            {
                SetProperty(ref _idContacto, value);
            }
        }
        /// <summary>
        /// Error flag for the dialing-code picker. It shares ColorLabelCelular with
        /// IsInvalidCelular, so whichever flag was set last decides the mobile label color.
        /// </summary>
        public bool IsInvalidTipoIndicativo
        {
            get => _isInvalidTipoIndicativo;
            set
            {
                // The color is updated before SetProperty runs, so it changes even when the new
                // value equals the stored flag.
                ColorLabelCelular = value ?
                    Constants.ErrorEntryColor :
                    (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidTipoIndicativo, value);
            }
        }

        public NorleTro.Models.IndicativeType TipoIndicativo
        {
            get { return _tipoIndicativo; }
            set
            {
                SetProperty(ref _tipoIndicativo, value);
            }
        }
        public List<NorleTro.Models.IndicativeType> TiposIndicativo
        {
            get { return _tiposIndicativo; }
            set
            {
                SetProperty(ref _tiposIndicativo, value);
            }
        }
        public Xamarin.Forms.Color ColorLabelCelular
        {
            get => _colorLabelCelular;
            set
            {
                SetProperty(ref _colorLabelCelular, value);
            }
        }

        public Xamarin.Forms.Color ColorLabelEmail
        {
            get => _colorLabelEmail;
            set
            {
                SetProperty(ref _colorLabelEmail, value);
            }
        }

        /// <summary>
        /// Besides recoloring the e-mail label, both values assign a fixed text to Correo, the same
        /// property RegisterAsync sends as the e-mail address.
        /// </summary>
        public bool IsInvalidEmail
        {
            get => _isInvalidEmail;
            set
            {
                Correo = value ? "Correo electrónico inválido" : "Correo electrónico";
                ColorLabelEmail = value ? Constants.ErrorEntryColor :
                    (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidEmail, value);
            }
        }


        /// <summary>
        /// Follows the same coloring rule as IsInvalidTipoIndicativo and writes to the same shared
        /// mobile label color.
        /// </summary>
        public bool IsInvalidCelular
        {
            get => _isInvalidCelular;
            set
            {
                ColorLabelCelular = value ?
                    Constants.ErrorEntryColor :
                    (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidCelular, value);
            }
        }

        public DelegateCommand RegisterCommand { get; set; }
        /// <summary>
        /// Texts of the mobile and e-mail labels the page binds to.
        /// </summary>
        public string TextLabelCelular { get; } = "Celular";
        public string TextLabelEmail { get; } = "Correo electrónico";
        #endregion


        /// <summary>
        /// Stores the Prism services and wires RegisterCommand. Data loading waits until
        /// OnNavigatedTo.
        /// </summary>
        public AgregarContactoViewModel(INavigationService navigationService, IPageDialogService dialogService, Prism.Services.Dialogs.IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            RegisterCommand = new DelegateCommand(RegisterAsync);

        }

        private void CloseDialogCallback(IDialogResult dialogResult) { }


        private async void llamarTipoIndicativoAsync()//Método que nos ayuda a obtener la lista de indicativos 
        {
            try
            {
                TiposIndicativo = await DataAccess.DataAccess.GetIndicativosPaisAsync();
                // Preselects the entry whose Indicativo equals the user's CodigoArea and falls
                // back to the first entry. First throws on an empty list, and that error, like a
                // failed request, shows the exception message in the popup.
                TipoIndicativo = TiposIndicativo.FirstOrDefault(x => x.Indicativo == App.CurrentUserAccount.User.CodigoArea);
                if (TipoIndicativo == null)
                    TipoIndicativo = TiposIndicativo.First();
            }
            catch (Exception ex)
            {
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", ex.Message);
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }
        }

        //Metodo que nos ayuda a ingrescar el contacto al usuario
        private async void RegisterAsync()
        {
            // Only emptiness is checked here, not the format of the phone number or the e-mail
            // address.
            bool formValid = true;
            //Validardor para saber si los datos son correctos 
            if (string.IsNullOrEmpty(Correo))
                formValid = false;

            if (string.IsNullOrEmpty(Telefono))
                formValid = false;

            if (formValid)//Entre en caso todo este correcto todos los campos 
            {
                // TipoIndicativo is read inside this block, so a null selection throws here and is
                // reported by the catch with the exception message. The contact is sent as active,
                // with the device's local time as its update date and PrincipalCheck as its main
                // flag.
                try
                {
                    //Nos arroja la pantalla de cargando 
                    App.Instance.ShowPopupLoading(false);
                    //Enviamos el nuevo contacto y obtenemos el resultado 
                    ResultContactos result = await DataAccess.DataAccess.AgregarContacto(new EditContacto { IdPrograma = App.CurrentProgram.IdPrograma, IDCuenta = App.CurrentAccount.IDCuenta, Indicativo = TipoIndicativo.Indicativo, Celular = Telefono, Correo = Correo, Activo = true, FechaActualizacion = DateTime.Now, Principal = PrincipalCheck });
                    //Ocultamos la pantalla de cargando 
                    App.Instance.HidePopup();

                    if (result.Code == 0)//En caso de que no encuentre algun error lo llevara devuelta a la vista anterior 
                    {
                        await _navigationService.GoBackAsync();
                    }
                    else//En caso de que  encuentre el error nos mostrara el error 
                    {
                        DialogParameters Param = new DialogParameters();
                        Param.Add("Message", result.Message);
                        Param.Add("Button", "Aceptar");
                        Param.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
                    }
                }
                catch (Exception ex)//@Exception General que nos mostrara al finalizar todo el proceso en caso de que ocurra algun error en el que no se haya contemplado anteriormente 
                {
                    //Ocultamos la pantalla de cargando 
                    App.Instance.HidePopup();
                    DialogParameters Param = new DialogParameters();
                    Param.Add("Message", ex.Message);
                    Param.Add("Button", "Aceptar");
                    Param.Add("SVGImage", "SVGError.svg");
                    // Unlike the other popups in this class, this one is shown without a close
                    // callback.
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param);
                }
            }
            else//En caso de que le haya faltado un campo 
            {
                // Reached when either field is empty; the server is not called.
                DialogParameters Param = new DialogParameters();
                Param.Add("Message", "Todos los campos son obligatorios");
                Param.Add("Button", "Aceptar");
                Param.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallback);
            }

        }

        #region Navegación

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            return;
        }

        /// <summary>
        /// The dialing-code list loads in the background. This method returns before the load
        /// finishes, so TipoIndicativo stays null until the request completes.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            //Llamamos el método que nos da la lista de los tipos de indicativos 
            llamarTipoIndicativoAsync();
            return;
        }
        #endregion
    }
}
