/*
 * Drives a page for paying a service bill with points. OnNavigatedTo stores the category passed in
 * "CurrentServicio", and Iniciar then sets the title and icon and loads the category's providers
 * into Servicios. test2 opens a provider picker, and CloseDialogCallback turns the returned
 * "Data2" id into the selected provider. FindCommand validates the typed reference for that
 * provider, keeps the result in CurrentDataServicioValidado and swaps the query view for the
 * payment view. PagarServicio sends that validated data and, when the code is "0", navigates to
 * the summary page, so the steps must run in that order.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Renderers;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class ServicioPayViewModel : ViewModelBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Holds the entry passed as the command parameter to FindCommand, so focus can be taken
        /// off it after a failed validation.
        /// </summary>
        BorderlessEntry tmptxt;

        /// <summary>
        /// MostrarConsulta and MostrarPago act as a pair: each place that sets MostrarPago sets
        /// MostrarConsulta to its negation, so only one view is shown.
        /// </summary>
        bool _MostrarConsulta;

        public bool MostrarConsulta
        {
            get { return _MostrarConsulta; }
            set { SetProperty(ref _MostrarConsulta, value); }
        }


        bool _MostrarPago;

        public bool MostrarPago
        {
            get { return _MostrarPago; }
            set { SetProperty(ref _MostrarPago, value); }
        }





        CategoriaServicio _categoria;

        public CategoriaServicio Categoria
        {
            get { return _categoria; }
            set { SetProperty(ref _categoria, value); }
        }

        List<Servicio> _servicios;

        public List<Servicio> Servicios
        {
            get { return _servicios; }
            set { SetProperty(ref _servicios, value); }
        }


        Servicio _servicioSelected;

        public Servicio ServicioSelected
        {
            get { return _servicioSelected; }
            set { SetProperty(ref _servicioSelected, value); }
        }





        ValidacionServicio _validacionServicio;

        public ValidacionServicio DataServicioValidado
        {
            get { return _validacionServicio; }
            set { SetProperty(ref _validacionServicio, value); }
        }
        /// <summary>
        /// Plain auto property with no change notification, written by FindCommand and read by
        /// PagarServicio as the source of the payment data.
        /// </summary>
        public ValidacionServicio CurrentDataServicioValidado { get; set; }

        string _tituloPago;

        public string TituloPago
        {
            get { return _tituloPago; }
            set { SetProperty(ref _tituloPago, value); }
        }

        DateTime _FechaLimitePago;

        public DateTime FechaLimitePago
        {
            get { return _FechaLimitePago; }
            set { SetProperty(ref _FechaLimitePago, value); }
        }


        double _ValorFacturaPuntos;

        public double ValorFacturaPuntos
        {
            get { return _ValorFacturaPuntos; }
            set { SetProperty(ref _ValorFacturaPuntos, value); }
        }

        string _nameServicio;

        public string NameServicio
        {
            get { return _nameServicio; }
            set { SetProperty(ref _nameServicio, value); }
        }

        string _iconServicio;

        public string iconServicio
        {
            get { return _iconServicio; }
            set { SetProperty(ref _iconServicio, value); }
        }



        double _ValorFactura;

        public double ValorFactura
        {
            get { return _ValorFactura; }
            set { SetProperty(ref _ValorFactura, value); }
        }

        string _NumReferencia;

        public string NumReferencia
        {
            get { return _NumReferencia; }
            set { SetProperty(ref _NumReferencia, value); }
        }


        string _NomTitular;

        public string NomTitular
        {
            get { return _NomTitular; }
            set { SetProperty(ref _NomTitular, value); }
        }
        /// <summary>
        /// Raises no PropertyChanged, so only the value set in the constructor reaches a binding.
        /// </summary>
        public string TextBoton { get; set; }

        string _tipoPunto;

        public string TipoPunto
        {
            get { return _tipoPunto; }
            set { SetProperty(ref _tipoPunto, value); }
        }
        private readonly IDialogService _PopUpService;

        public DelegateCommand<object> BuscarCommand { get; set; }
        public DelegateCommand PagarComand { get; set; }
        public DelegateCommand TestComand { get; set; }
        public DelegateCommand OnClickCloseView { get; set; }
        /// <summary>
        /// Wires the commands and starts in query mode: payment hidden, query shown, and a
        /// placeholder provider label.
        /// </summary>
        public ServicioPayViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            // Copied once from App.TipoPunto when the view model is built; later changes to
            // App.TipoPunto are not picked up.
            TipoPunto = App.TipoPunto;
            OnClickCloseView = new DelegateCommand(CloseView);

            BuscarCommand = new DelegateCommand<object>(FindCommand);
            PagarComand = new DelegateCommand(PagarServicio);
            TestComand = new DelegateCommand(test2);


            TextBoton = "Consultar";
            MostrarPago = false;
            MostrarConsulta = !MostrarPago;
            NameServicio = "Elije una opción";
        }

        public void CloseView()
        {
            // The returned task is not awaited, so the command returns before navigation
            // completes.
            _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Reads _categoria without a null check, so OnNavigatedTo must set it first; being async
        /// void, callers cannot await the service load.
        /// </summary>
        public async void Iniciar()
        {
            TituloPago = "Pago " + _categoria.Categoria;


            #region Verificar Icono
            // Cases are tested top to bottom with case-sensitive Contains, so the first matching
            // keyword wins; for example, a title holding both "Agua" and "Luz" gets the "Agua"
            // glyph, and an unmatched title falls back to that same glyph.
            switch (_categoria.Titulo)
            {
                case string request when request.Contains("Recargas"):
                    iconServicio = "\ue983";
                    break;
                case string request when request.Contains("Agua"):
                    iconServicio = "\ue97f";
                    break;
                case string request when request.Contains("Luz"):
                    iconServicio = "\ue982";
                    break;
                case string request when request.Contains("Gas"):
                    iconServicio = "\ue981";
                    break;
                case string request when request.Contains("Telefonía"):
                    iconServicio = "\ue980";
                    break;
                case string request when request.Contains("Televisión"):
                    iconServicio = "\ue91a";
                    break;

                default:
                    iconServicio = "\ue97f";
                    break;
            }
            #endregion

            App.Instance.ShowPopupLoading();
            // Providers are filtered by both the category id and its prize class id; the loading
            // popup covers this call.
            Servicios = await DataAccess.DataAccess.GetServicios(_categoria.IDCategoria, _categoria.IDClasePremio);
            App.Instance.HidePopup();
        }


        /// <summary>
        /// Passes whatever Servicios holds at that moment to the picker popup; the user's choice
        /// comes back through CloseDialogCallback.
        /// </summary>
        async void test2()
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("Data", Servicios);
            _PopUpService.ShowDialog("PopUp_ServiciosPublicos", parameters, CloseDialogCallback);
        }


        async void PagarServicio()
        {
            App.Instance.ShowPopupLoading();


            // Every field comes from CurrentDataServicioValidado, so a successful FindCommand must
            // come first; the amount sent is the validated ValorServicio, not anything typed on
            // this page.
            ResponsePayService rservice = await DataAccess.DataAccess.PayServicePost(new DataPayService()
            {
                Valor = CurrentDataServicioValidado.ValorServicio,
                DataExtra = CurrentDataServicioValidado.DataExtra,
                IDCuenta = CurrentDataServicioValidado.IDCuenta,
                IDPremio = CurrentDataServicioValidado.IDPremio,
                Referencia = CurrentDataServicioValidado.NumeroReferencia


            });


            App.Instance.HidePopup();
            // Success is the string "0", the same convention FindCommand checks after validation.
            if (rservice.CodigoError == "0")
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("CurrentServicio", rservice);
                parameters.Add("CurrentCategoria", _categoria);

                // Passes the payment response and category to the summary page with modal
                // navigation and animation; the discard means the task is not awaited.
                _= _navigationService.NavigateAsync($"ResumPayServices", parameters, true, true); 
            }
            else
            {

                // On failure the server's message is shown in the generic popup; the shared
                // callback ignores it because the result carries no "Data2".
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", rservice.Mensaje);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Shared by the picker and by every message popup, and acts only when the result holds
        /// "Data2", an int IDPremio. Example: picking id 7 finds the provider with IDPremio 7 and
        /// shows its NombreCorto. If no provider matches, FirstOrDefault gives null, reading
        /// NombreCorto throws, and the empty catch leaves the label unchanged. The backing field is
        /// set directly, so ServicioSelected raises no change notification.
        /// </summary>
        void CloseDialogCallback(IDialogResult dialogResult)
        {
            try
            {

                if (dialogResult.Parameters.ContainsKey("Data2"))
                {
                    int currentSelected = dialogResult.Parameters.GetValue<int>("Data2");

                    _servicioSelected = _servicios.Where(a => a.IDPremio == currentSelected).FirstOrDefault();
                    NameServicio = _servicioSelected.NombreCorto;

                }
            }
            catch (Exception)
            {


            }
        }


        /// <summary>
        /// The parameter must be a BorderlessEntry; a failed cast lands in the catch below and its
        /// message is shown to the user.
        /// </summary>
        async void FindCommand(object dd)
        {
            try
            {
                tmptxt = (BorderlessEntry)dd;

                // A provider must have been chosen in the picker; otherwise a prompt to select one
                // is shown and nothing is sent.
                if (_servicioSelected != null)
                {
                    //Analytics
                    var eventParameters = new Dictionary<string, string> { { "ParameterTarget", "pago_servicios" }, { "ParameterLocation", "general" }, { "ParameterType", "btn" }, { "ParameterText", _servicioSelected.NombreCorto }, { $"kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } };
                    GasCall.Track_Event("select_content", eventParameters);

                    App.Instance.ShowPopupLoading();

                    ValidacionServicio vser = await DataAccess.DataAccess.ValidarreferenciaPost(new DataValidarServicio()
                    {
                        IDCuenta = App.CurrentUserAccount.AccountId,
                        IDPremio = _servicioSelected.IDPremio,
                        Referencia = NumReferencia
                    });
                    // Kept so PagarServicio can reuse the validated amount, extra data, account,
                    // prize id and reference without asking again.
                    CurrentDataServicioValidado = vser;
                    App.Instance.HidePopup();

                    // A null result throws here and reaches the catch; the null check inside the
                    // lambda applies only when it runs later.
                    if (CurrentDataServicioValidado.CodigoError == "0")
                    {
                        // Bound properties are updated on the main thread, since the continuation
                        // after the await may not be on it.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (CurrentDataServicioValidado != null)
                            {
                                NomTitular = CurrentDataServicioValidado.NombrePersona;
                                ValorFactura = CurrentDataServicioValidado.ValorServicio;
                                ValorFacturaPuntos = CurrentDataServicioValidado.PuntosSolicitados;

                                // Switching to payment mode hides the query view through the
                                // paired flag.
                                MostrarPago = true;
                                MostrarConsulta = !MostrarPago;
                            }
                        });
                    }
                    else
                    {
                        DialogParameters parameters = new DialogParameters();
                        parameters.Add("Message", CurrentDataServicioValidado.Mensaje);
                        parameters.Add("Button", "Aceptar");
                        parameters.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                        // Takes focus off the reference entry once the error popup is up.
                        tmptxt.Unfocus();

                    }
                }
                else
                {
                    DialogParameters parameters = new DialogParameters();
                    parameters.Add("Message", "Seleccione el presatador del servicio");
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

                }
            }
            catch (Exception aa)
            {
                // The exception may come after ShowPopupLoading, so the loading popup is hidden
                // here before the message; this popup has no callback.
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Message", aa.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);

            }
        }






        /// <summary>
        /// The category arrives under the key "CurrentServicio"; when that entry is null, the
        /// previously stored category is kept. Iniciar runs on every navigation to this page and is
        /// not awaited.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["CurrentServicio"] != null)
            {
                _categoria = (CategoriaServicio)parameters["CurrentServicio"];
            }

            Iniciar();
        }





    }
}
