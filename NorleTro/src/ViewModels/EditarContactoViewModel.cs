/*
 * Backs a Prism page for editing one contact's email, mobile number and dialing-code indicative.
 * OnNavigatedTo takes a ContactObj from the "ObjetoContacto" navigation parameter, copies its
 * email, phone and id into bindable properties, and starts loading the indicative list, which is
 * cached in Application.Current.Properties under "TipoIndicativos". RegisterCommand runs
 * RegisterAsync, which logs an analytics event and checks that the three text fields are
 * non-empty. It then sends an EditContacto through DataAccess.ActualizarContacto and navigates
 * back when the response code is 0. Validation, server and exception messages are all shown
 * through the "PopUp_MensajeGenerico" dialog of IDialogService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using Prism.Navigation;
using NorleTro.Models;
using Prism.Commands;
using NorleTro.DataAccess;
using Prism.Services;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    class EditarContactoViewModel : BindableBase, INavigationAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Dialog service that shows every message popup in this class.
        /// </summary>
        private readonly IDialogService _PopUpService;

        /// <summary>
        /// Public backing field of ObjetoContacto, set in OnNavigatedTo from the navigation
        /// parameters.
        /// </summary>
        public ContactObj _objetoContacto;
        private bool _principalCheck;
        private string _idContacto;
        private bool _isInvalidTipoIndicativo;
        private IndicativeType _tipoIndicativo;
        private List<IndicativeType> _tiposIndicativo;
        /// <summary>
        /// Starts as label text, then OnNavigatedTo replaces it with the contact's email; the
        /// IsInvalidEmail setter also overwrites it with one of two fixed strings.
        /// </summary>
        private string _correo = "Correo electrónico";
        private string _telefono = "Celular";
        private bool _isInvalidEmail;
        private bool _isInvalidCelular;

        bool isFirstTimeShow = true;

        public ContactObj ObjetoContacto
        {
            get => _objetoContacto;
            set => SetProperty(ref _objetoContacto, value);
        }
        public string Correo
        {
            get => _correo;
            set => SetProperty(ref _correo, value);
        }
        public string Telefono
        {
            get => _telefono;
            set => SetProperty(ref _telefono, value);
        }

        public bool PrincipalCheck
        {
            get => _principalCheck;
            set => SetProperty(ref _principalCheck, value);
        }

        public string IDContacto
        {
            get => _idContacto;
            set => SetProperty(ref _idContacto, value);
        }

        public bool IsInvalidTipoIndicativo
        {
            get => _isInvalidTipoIndicativo;
            // Sets ColorLabelCelular before storing the flag. IsInvalidCelular writes the same
            // colour, so whichever of the two flags was set last decides the label colour.
            set
            {
                ColorLabelCelular = value ? Constants.ErrorEntryColor : (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidTipoIndicativo, value);
            }
        }
        public IndicativeType TipoIndicativo
        {
            get => _tipoIndicativo;
            set => SetProperty(ref _tipoIndicativo, value);
        }
        public List<IndicativeType> TiposIndicativo
        {
            get => _tiposIndicativo;
            set => SetProperty(ref _tiposIndicativo, value);
        }
        /// <summary>
        /// These initializers read Application.Current.Resources when the view model is
        /// constructed, so the application resources must already be loaded by then.
        /// </summary>
        Xamarin.Forms.Color _colorLabelCelular = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
        public Xamarin.Forms.Color ColorLabelCelular
        {
            get => _colorLabelCelular;
            set => SetProperty(ref _colorLabelCelular, value);
        }

        Xamarin.Forms.Color _colorLabelEmail = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
        public Xamarin.Forms.Color ColorLabelEmail
        {
            get => _colorLabelEmail;
            set => SetProperty(ref _colorLabelEmail, value);
        }
        public bool IsInvalidEmail
        {
            get => _isInvalidEmail;
            // Besides storing the flag, this switches both the Correo text and the email label
            // colour, so setting it to true replaces whatever email was held in Correo.
            set
            {
                Correo = value ? "Correo electrónico inválido" : "Correo electrónico";
                ColorLabelEmail = value ? Constants.ErrorEntryColor : (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidEmail, value);
            }
        }
        /// <summary>
        /// Indica si el número de telefono está mal formado
        /// </summary>
        public bool IsInvalidCelular
        {
            get => _isInvalidCelular;
            set
            {
                ColorLabelCelular = value ? Constants.ErrorEntryColor : (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                SetProperty(ref _isInvalidCelular, value);
            }
        }


        /// <summary>
        /// Wires RegisterCommand to RegisterAsync, so the save button runs the whole
        /// validate-and-update flow.
        /// </summary>
        public EditarContactoViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            RegisterCommand = new DelegateCommand(RegisterAsync);
        }

        #region Inicial De la vista

        /// <summary>
        /// Metodo de CallBack de la respuesta del PopOP cuando es cerrado
        /// </summary>
        /// <param name="dialogResult">este es el parametro que recibe el metodo para saber quien lo invoco </param>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Declared async void, so OnNavigatedTo cannot await it, and TiposIndicativo and
        /// TipoIndicativo may be filled after navigation has finished. Once the list is stored in
        /// Application properties, later calls reuse it without calling DataAccess again.
        /// </summary>
        private async void llamarTipoIndicativoAsync()
        {
            try
            {
                if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("TipoIndicativos"))
                {
                    TiposIndicativo = await DataAccess.DataAccess.GetIndicativosPaisAsync();
                    // Preselects the entry whose Indicativo equals
                    // App.CurrentIDContacto.CodigoArea. If no entry matches, the first entry is
                    // used instead. An empty list makes First() throw, and that exception is
                    // handled by the catch below.
                    TipoIndicativo = TiposIndicativo.FirstOrDefault(x => x.Indicativo == App.CurrentIDContacto.CodigoArea);

                    if (TipoIndicativo == null)
                        TipoIndicativo = TiposIndicativo.First();

                    // The list is cached only after a default has been chosen. A failure before
                    // this line therefore leaves nothing cached, and the next call fetches the
                    // list again.
                    Xamarin.Forms.Application.Current.Properties["TipoIndicativos"] = TiposIndicativo;
                }
                else
                {
                    TiposIndicativo = (List<NorleTro.Models.IndicativeType>)Xamarin.Forms.Application.Current.Properties["TipoIndicativos"];
                    TipoIndicativo = TiposIndicativo.FirstOrDefault(x => x.Indicativo == App.CurrentIDContacto.CodigoArea);

                    if (TipoIndicativo == null)
                        TipoIndicativo = TiposIndicativo.First();
                }
            }
            catch (Exception)
            {
                var parameters1 = new DialogParameters();
                parameters1.Add("Message", "Ha ocurrido un error inesperado");
                parameters1.Add("Button", "Aceptar");
                parameters1.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters1, CloseDialogCallback);
            }
        }

        #endregion

        #region Intercambio de información Front-Controlador
        /// <summary>
        /// Entry point of RegisterCommand. It runs in this order: analytics event, emptiness
        /// checks, loading popup, update call, then navigation back or an error popup.
        /// </summary>
        private async void RegisterAsync()
        {
            // Records the "guardar" button press before any validation, so the event is logged
            // even when saving is rejected.
            NorleTro.Services.GasCall.Track_Event("select_content", new Dictionary<string, string>
                                                                {
                                                                    { "kParameterContentType", "Editar Contacto" },
                                                                    { "ParameterTarget", "editar_contacto"},
                                                                    { "ParameterLocation", "general" },
                                                                    { "ParameterType", "btn" },
                                                                    { "ParameterText", "guardar" },
                                                                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                                                                });

            // Stays true only when Correo, Telefono and IDContacto are all non-empty. These checks
            // cover emptiness only and not format.
            var facturarA = true;
            ///Validación de campo de correo vacio 
            if (string.IsNullOrEmpty(Correo))
                facturarA = false;
            ///Validación de campo de telefono vacio 
            if (string.IsNullOrEmpty(Telefono))
                facturarA = false;
            ///Validación de campo de IDContacto vacio 
            if (string.IsNullOrEmpty(IDContacto))
                facturarA = false;

            if (facturarA)
            {
                try
                {
                    // Shows the loading popup. HidePopup after the try/catch closes it on both the
                    // success path and the failure path.
                    App.Instance.ShowPopupLoading(false);
                    //si todos los campos están con información correcta se procede con la actualización del contacto
                    var responseCode = await DataAccess.DataAccess.ActualizarContacto(new EditContacto()
                    {
                        IdPrograma = App.CurrentProgram.IdPrograma,
                        IDCuenta = App.CurrentAccount.IDCuenta,
                        Indicativo = TipoIndicativo.Indicativo,
                        Celular = Telefono,
                        Correo = Correo,
                        IDContacto = IDContacto,
                        Activo = true,
                        FechaActualizacion = DateTime.Now,
                        Principal = PrincipalCheck
                    });

                    // Code 0 is treated as success and returns to the previous page. Any other
                    // code shows the server's Message text in the popup.
                    if (responseCode.Code == 0)
                    {
                        await _navigationService.GoBackAsync();
                    }
                    else
                    {
                        var parameters1 = new DialogParameters();
                        parameters1.Add("Message", responseCode.Message);
                        parameters1.Add("Button", "Aceptar");
                        parameters1.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters1, CloseDialogCallback);
                    }
                }
                catch (Exception ex)
                {
                    // Hides the loading popup before showing the exception text. This dialog is
                    // opened without a close callback.
                    App.Instance.HidePopup();
                    var parameters1 = new DialogParameters();
                    parameters1.Add("Message", ex.Message);
                    parameters1.Add("Button", "Aceptar");
                    parameters1.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters1);
                }
                App.Instance.HidePopup();
            }
            else
            {
                // Reached when any of the three fields is empty; the popup lists no particular
                // field.
                var parameters1 = new DialogParameters();
                parameters1.Add("Message", "Todos los campos son obligatorios");
                parameters1.Add("Button", "Aceptar");
                parameters1.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters1, CloseDialogCallback);
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Starts the indicative load first, without awaiting it, and then reads the contact. If
        /// "ObjetoContacto" is missing or is not a ContactObj, the exception is swallowed and the
        /// fields keep their previous values.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                llamarTipoIndicativoAsync();
                ObjetoContacto = (ContactObj)parameters["ObjetoContacto"];
                Correo = ObjetoContacto.Correo;
                Telefono = ObjetoContacto.Telefono1;
                // The numeric id is stored as text so that RegisterAsync can test it with
                // string.IsNullOrEmpty and send it as is.
                IDContacto = ObjetoContacto.IDContacto.ToString();
            }
            catch (Exception)
            {


            }
        }
        #endregion

        public DelegateCommand RegisterCommand { get; set; }
        /// <summary>
        /// Texts of the mobile and e-mail labels the page binds to.
        /// </summary>
        public string TextLabelCelular { get; } = "Celular";
        public string TextLabelEmail { get; } = "Correo electrónico";


        /// <summary>
        /// Only logs the "principal" analytics event. PrincipalCheck itself changes through its
        /// binding and is read by RegisterAsync when saving.
        /// </summary>
        public void ChangeCheckPrincipal()
        {
            NorleTro.Services.GasCall.Track_Event("select_content", new Dictionary<string, string>
                                                                {
                                                                    { "kParameterContentType", "Editar Contacto" },
                                                                    { "ParameterTarget", "editar_contacto"},
                                                                    { "ParameterLocation", "general" },
                                                                    { "ParameterType", "btn" },
                                                                    { "ParameterText", "principal" },
                                                                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                                                                });
        }
    }
}
