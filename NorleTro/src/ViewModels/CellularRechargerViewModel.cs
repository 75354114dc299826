/*
 * Collects a phone number, an operator and a top-up amount, and sends a pay-service request for
 * the service category passed in by navigation. OnNavigatedTo stores that category and starts
 * Iniciar, which loads the operator list and the category's services. CambioValor keeps the
 * numeric amount and its currency text in step. FindCommand validates the operator and the amount,
 * posts the payment, and then either opens a modal summary page or shows the server's message in
 * the generic popup. The static Instance refers to the most recently constructed view model.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models.Rest;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Services;
using NorleTro.Models;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    public class CellularRechargerViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private RespuestaOperadores _operadorSelected;
        private readonly IDialogService _PopUpService;

        private string _numCelu;
        private List<RespuestaOperadores> _operadores;

        /// <summary>
        /// Assigned in the constructor, so it always holds the last instance created, not
        /// necessarily the one currently on screen.
        /// </summary>
        public static CellularRechargerViewModel Instance;

        private string _valorRecarga;

        private CategoriaServicio _categoria;
        private string _iconServicio;
        private string _tituloPago;

        private List<Servicio> _servicios;
        private string _textBoton;

        public RespuestaOperadores OperadorSelected { get => _operadorSelected; set => SetProperty(ref _operadorSelected, value); }
        public string NumCelu { get => _numCelu; set => SetProperty(ref _numCelu, value); }
        public List<RespuestaOperadores> Operadores { get => _operadores; set => SetProperty(ref _operadores, value); }
        public string ValorRecarga { get => _valorRecarga; set => SetProperty(ref _valorRecarga, value); }

        public CategoriaServicio Categoria { get => _categoria; set => SetProperty(ref _categoria, value); }
        public string iconServicio { get => _iconServicio; set => SetProperty(ref _iconServicio, value); }
        public string TituloPago { get => _tituloPago; set => SetProperty(ref _tituloPago, value); }
        public List<Servicio> Servicios { get => _servicios; set => SetProperty(ref _servicios, value); }
        public string TextBoton { get => _textBoton; set => SetProperty(ref _textBoton, value); }

        public CellularRechargerViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            Instance = this;
            TextBoton = "Recargar";
            BuscarCommand = new DelegateCommand(FindCommand);
        }

        public DelegateCommand SliderCommand { get; set; }

        public DelegateCommand BuscarCommand { get; set; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a non-null parameter replaces the category, so a navigation without one keeps
            // the previous value. The field is written directly, so no change notification is
            // raised for Categoria.
            if ((CategoriaServicio)parameters["CurrentServicio"] != null)
            {
                _categoria = (CategoriaServicio)parameters["CurrentServicio"];
            }
            Iniciar();
        }

        /// <summary>
        /// Started from OnNavigatedTo and not awaited. It needs _categoria to be set, because its
        /// IDCategoria and IDClasePremio select which services are loaded for the payment.
        /// </summary>
        public async void Iniciar()
        {
            TituloPago = "Recarga de celular";
            iconServicio = "\ue983";
            App.Instance.ShowPopupLoading();
            Operadores = await DataAccess.DataAccess.GetOperadoresCelularAsync();
            // valorRecarga is 0 until CambioValor runs, so the first display is zero in the "C0"
            // format: currency with no decimals, in the current culture.
            ValorRecarga = valorRecarga.ToString("C0");

            Servicios = await DataAccess.DataAccess.GetServicios(_categoria.IDCategoria, _categoria.IDClasePremio);
            App.Instance.HidePopup();
        }

        /// <summary>
        /// The numeric amount behind the ValorRecarga text. This is the value that is validated and
        /// sent in the payment.
        /// </summary>
        private double valorRecarga { set; get; }

        /// <summary>
        /// Updates both the number and its display text. "C0" rounds only the text: 15000.6 shows
        /// as $15,001 in a culture that uses $ and comma grouping, while valorRecarga keeps
        /// 15000.6, and that is the amount posted.
        /// </summary>
        public void CambioValor(double valor)
        {
            valorRecarga = valor;
            ValorRecarga = valor.ToString("C0");
        }

        /// <summary>
        /// Handler for BuscarCommand. The checks run in order: an operator must be chosen, then the
        /// amount must be above 0. Only the first check that fails shows its message, and no
        /// request is sent.
        /// </summary>
        private async void FindCommand()
        {
            if (OperadorSelected == null)
            {
                var paramatersDialog = new DialogParameters
                {
                    { "Message", "Seleccione un operador" },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
            }
            else if (valorRecarga <= 0)
            {
                var paramatersDialog = new DialogParameters
                {
                    { "Message", "seleccione un valor de recarga" },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
            }
            else
            {
                App.Instance.ShowPopupLoading();
                // IDPremio comes from the first loaded service, so Servicios must already be
                // loaded and non-empty, or First() throws. The operator is identified by its
                // SubCodigo.
                ResponsePayService resultPay = await DataAccess.DataAccess.PayServicePost(new DataPayService
                {
                    Celular = NumCelu,
                    DataExtra = "",
                    IDCuenta = App.CurrentUserAccount.AccountId,
                    Operador = OperadorSelected.SubCodigo,
                    IDPremio = Servicios.First().IDPremio,
                    Valor = valorRecarga,
                    
                }); 
                App.Instance.HidePopup();
                // A CodigoError of "0" is treated as success. Any other code shows the server's
                // Mensaje instead.
                if (resultPay.CodigoError == "0")
                {

                    var parametersPayServices = new NavigationParameters()
                            {
                                {"CurrentServicio", resultPay },
                                {"CurrentCategoria", _categoria }
                            };
                    // Opens the summary page modally, passing both the payment response and the
                    // category. The trailing true is the animation flag.
                    _navigationService.NavigateAsync("ResumPayServices", parametersPayServices, useModalNavigation: true, true);
                }
                else
                {
                    var paramatersDialog = new DialogParameters
                    {
                        { "Message", resultPay.Mensaje },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog, CloseDialogCallback);
                }
            }
        }

        /// <summary>
        /// Passed to the validation and server-error popups. Nothing happens when they close.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
    }
}
