/*
 * Shows the summary of a completed service payment. OnNavigatedTo takes the payment response and
 * its category from navigation parameters and builds the title, the date and the points labels
 * from them. The commands share the payment as text, save a screen capture, or return to the home
 * page.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Rest;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorleTro.Services;
using NorleTro.Controls;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Derives from the Controls.ViewModelBase class, which supplies SetProperty and the
    /// OnNavigatedTo override point.
    /// </summary>
    public class ResumPayServicesViewModel : Controls.ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private string _tituloPago;
        private string _textoPuntosRedimidos;
        private string _textoTotalPuntosRedimidos;
        private string _fechaTransaccion;
        private ResponsePayService _Data;

        private readonly IDialogService _PopUpService;
        public CategoriaServicio _categoriaServicio { get; set; }
      
        public string TituloPago { 
            get { return _tituloPago; }
            set { SetProperty(ref _tituloPago, value); }
        }
        public string textoPuntosRedimidos
        {
            get { return _textoPuntosRedimidos; }
            set { SetProperty(ref _textoPuntosRedimidos, value); }
        }
        public string textoTotalPuntosRedimidos
        {
            get { return _textoTotalPuntosRedimidos; }
            set { SetProperty(ref _textoTotalPuntosRedimidos, value); }
        }
        public string FechaTransaccion {
            get { return _fechaTransaccion; }
            set { SetProperty(ref _fechaTransaccion, value); }
        }
        public ResponsePayService Data {
            get { return _Data; }
            set { SetProperty(ref _Data, value); }
        }


        public DelegateCommand ShareCommand { get; set; }
        public DelegateCommand DownloadCommand { get; set; }
        public DelegateCommand OnCerrarCommand { get; set; }

        public ResumPayServicesViewModel(INavigationService navigationService,
             IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;

            ShareCommand = new DelegateCommand(SharePay);
            DownloadCommand = new DelegateCommand(DonwloadClick);
            OnCerrarCommand = new DelegateCommand(CerrarVentana);

        }
        /// <summary>
        /// Clears the navigation stack back to the home page instead of popping one page.
        /// </summary>
        private void CerrarVentana()
        {
            App.Instance.ClearNavigationToHome();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Data and the category are replaced only when their parameters hold values. The lines
            // below dereference both, so each must have been set by this navigation or an earlier
            // one. For example, NombrePunto "Puntos" gives "puntos redimidos" and " Total de
            // puntos restantes".
            if ((ResponsePayService)parameters["CurrentServicio"] != null)
            {
                Data = (ResponsePayService)parameters["CurrentServicio"];
            }
            if ((CategoriaServicio)parameters["CurrentCategoria"] != null)
            {
                _categoriaServicio = (CategoriaServicio)parameters["CurrentCategoria"];
            }

            // The date shown is the device's current date at navigation time, formatted in the
            // current culture's short date pattern.
            FechaTransaccion = DateTime.Now.ToShortDateString();
            textoPuntosRedimidos = Data.NombrePunto.ToLower() + " redimidos";
            textoTotalPuntosRedimidos = " Total de " + Data.NombrePunto.ToLower() + " restantes";
            TituloPago = "Pago "+ _categoriaServicio.Categoria;
        }


        /// <summary>
        /// Records a share analytics event with the payment code and the account id, then opens the
        /// system share sheet. The value uses the "C0" format, a currency with no decimals in the
        /// current culture, so 15000 shows as "$15,000" under en-US. Exceptions are caught and
        /// ignored, leaving the page unchanged.
        /// </summary>
        public async void SharePay()
        {
            try
            {
                
                NorleTro.Services.GasCall.Track_Event("share", new Dictionary<string, string>
                    {
                        { "kParameterContentType", "pay_service"}, { "kParameterItemID", Data.CodigoPago }
                        , { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    });

                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = "Pago factura " + _categoriaServicio.Categoria + ", Código de pago " + Data.CodigoPago + ", valor pagado: " + Data.ValorServicio.ToString("C0")
                    + ", fecha de pago: " + DateTime.Now.ToShortDateString() + " "
                });

            }
            catch (Exception ed)
            {
            }
        }
        
        /// <summary>
        /// Calls the platform's IScreen implementation through DependencyService. The confirmation
        /// popup is shown only if CaptureScreen returns without throwing.
        /// </summary>
        private async void DonwloadClick()
        {
            try
            {
                DependencyService.Get<IScreen>().CaptureScreen();
                
                var parameters = new DialogParameters();
                parameters.Add("Message", "Imagen del pago guardada correctamente");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    
            }
            catch (Exception ed)
            {
            }
        }
        
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
    }
}
