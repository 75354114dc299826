/*
 * Lets the user turn an entered amount of money into points and send them to another account.
 * OnNavigatedTo stores the destination, ConversionDineroPorPuntos parses Dinero, and
 * ExchangeRateOfMoneyForPoints fetches a quote into TasaCambio. TransferirPuntos then posts the
 * transfer using that quote, and compartirTransferencia shares the result. The four Visible* flags
 * choose which panel the page shows: quote values, success, server error, or not enough points.
 * The steps must run in that order, since each one reads the field the previous one filled.
 */
using MagicGradients;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorleTro.Util;

namespace NorleTro.ViewModels
{
    public class TransferPointsViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _dialogService;
        readonly IDialogService _PopUpService;

        private string _tipoPunto;
        public string TipoPunto
        {
            get { return _tipoPunto; }
            set { SetProperty(ref _tipoPunto, value); }
        }

        private string _lbltipoPunto;
        public string LblTipoPunto
        {
            get { return _lbltipoPunto; }
            set { SetProperty(ref _lbltipoPunto, value); }
        }

        private string _lblNotipoPunto;
        public string LblNoTipoPunto
        {
            get { return _lblNotipoPunto; }
            set { SetProperty(ref _lblNotipoPunto, value); }
        }

        private IGradientSource _StyleMagic;

        /// <summary>
        /// State shared between the steps: CurrentUserTransfer comes from navigation and supplies
        /// the destination account. TasaCambio holds the latest quote, whose valorCalculado becomes
        /// the transfer amount. Transferencia keeps the server reply for sharing.
        /// </summary>
        ResponseValidateCode CurrentUserTransfer;
        ExchangeRate TasaCambio;
        ResponseTransferCode Transferencia;
        /// <summary>
        /// Guard for TransferirPuntos; it is set before the first await, so a second tap while the
        /// request is pending returns at once.
        /// </summary>
        private bool _transfiriendo;

        public TransferPointsViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _PopUpService = PopUpService;

            // Labels and title are built once from App.TipoPunto here; a later change to that
            // value does not update them.
            TipoPunto = App.TipoPunto;
            LblTipoPunto = TipoPunto + " disponibles";
            // The "&#x0a;" sequence is passed through as literal text; it becomes a line break
            // only if the bound view decodes it as markup.
            LblNoTipoPunto = "No tienes " + TipoPunto + " &#x0a;Suficientes";

            Color color1 = (Color)Application.Current.Resources["PrimaryColor"];
            Color color2 = (Color)Application.Current.Resources["InvertedTextColor"];
            // Both colors stop at 50%, so the gradient is a hard diagonal split into two flat
            // halves rather than a blend.
            StyleMagic = new CssGradientSource()
            {
                Stylesheet = $"linear-gradient(to bottom right, {color1.ToHex()} 50%, {color2.ToHex()}  50%)"
            };

            _dialogService = dialogService;

            OnClickTransfrirPuntos = new DelegateCommand(TransferirPuntos);
            OnTappedPuntosDinero = new DelegateCommand(ConversionDineroPorPuntos);
            OnTappedShare = new DelegateCommand(compartirTransferencia);
            OnTappedHome = new DelegateCommand(NavegarAlHome);

            Titulo = "Transferir " + TipoPunto;
            DineroTransferir = "0";
            PuntosTransferir = "0";

        }

        public IGradientSource StyleMagic
        {
            get => _StyleMagic;
            set => SetProperty(ref _StyleMagic, value);

        }
        public DelegateCommand OnClickTransfrirPuntos { get; set; }
        public DelegateCommand OnTappedPuntosDinero { get; set; }
        public DelegateCommand OnTappedShare { get; set; }
        public DelegateCommand OnTappedHome { get; set; }

        public string _TextoErrorInfo;
        public string TextoErrorInfo { get => _TextoErrorInfo; set => SetProperty(ref _TextoErrorInfo, value); }

        string _Titulo;
        public string Titulo { get => _Titulo; set => SetProperty(ref _Titulo, value); }

        public string _TipoPuntos;
        public string TipoPuntos { get => _TipoPuntos; set => SetProperty(ref _TipoPuntos, value); }

        public string _NumTransaccion;
        public string NumTransaccion { get => _NumTransaccion; set => SetProperty(ref _NumTransaccion, value); }

        public string _Nombre;
        public string Nombre { get => _Nombre; set => SetProperty(ref _Nombre, value); }

        public string _NoDocumento;
        public string NoDocumento { get => _NoDocumento; set => SetProperty(ref _NoDocumento, value); }


        public string _Dinero;
        public string Dinero { get => _Dinero; set => SetProperty(ref _Dinero, value); }

        public string _DineroTransferir;
        public string DineroTransferir { get => _DineroTransferir; set => SetProperty(ref _DineroTransferir, value); }

        public string _TotalPuntosDisponibles;
        public string TotalPuntosDisponibles { get => _TotalPuntosDisponibles; set => SetProperty(ref _TotalPuntosDisponibles, value); }

        public string _PuntosTransferir;
        public string PuntosTransferir { get => _PuntosTransferir; set => SetProperty(ref _PuntosTransferir, value); }


        public bool _VisibleValores;
        public bool VisibleValores { get => _VisibleValores; set => SetProperty(ref _VisibleValores, value); }

        public bool _VisibleTransaccionExitosa;
        public bool VisibleTransaccionExitosa { get => _VisibleTransaccionExitosa; set => SetProperty(ref _VisibleTransaccionExitosa, value); }

        public bool _VisibleTransaccionErronea;
        public bool VisibleTransaccionErronea { get => _VisibleTransaccionErronea; set => SetProperty(ref _VisibleTransaccionErronea, value); }

        public bool _VisibleTransaccionSinPuntosSuficientes;
        public bool VisibleTransaccionSinPuntosSuficientes { get => _VisibleTransaccionSinPuntosSuficientes; set => SetProperty(ref _VisibleTransaccionSinPuntosSuficientes, value); }


        #region Events

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Destination, name and document code are taken only when "Data" is present. "Data"
            // must be a ResponseValidateCode and "Codigo" a string, or the cast throws. Without
            // "Data", CurrentUserTransfer stays null and a later transfer fails inside
            // TransferirPuntos' catch.
            if (parameters["Data"] != null)
            {
                CurrentUserTransfer = (ResponseValidateCode)parameters["Data"];
                NoDocumento = (string)parameters["Codigo"];
                Nombre = CurrentUserTransfer.NombreDestino;
            }
        }

        public async void compartirTransferencia()
        {
            try
            {
                // Reads Transferencia and TasaCambio, so this works only after a transfer has
                // completed; before that, the null access is caught below and nothing is shared.
                GasCall.Track_Event("share", new Dictionary<string, string> {
                    { "kParameterContentType", "pay_service"},
                    { "kParameterItemID", Transferencia.IDTransaccionDestino.ToString()},
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },

                });
                // The shared text names the destination transaction id, while the page shows the
                // origin id in NumTransaccion.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = $"Te he enviado el valor de {TasaCambio.puntosCalculados} {App.CurrentAccount.TipoPunto}, el Id de la transacción es: {Transferencia.IDTransaccionDestino}"
                });
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        #region Methods


        public void ConversionDineroPorPuntos()
        {
            try
            {
                // Every panel is hidden first, so a blank, zero or unparsable entry leaves the
                // page with none of them visible.
                VisibleTransaccionErronea = false;
                VisibleTransaccionExitosa = false;
                VisibleTransaccionSinPuntosSuficientes = false;
                VisibleValores = false;

                // int.Parse accepts only whole numbers without separators: "5000" passes 5000,
                // while "50.5" or "5,000" throws FormatException, which is only logged to Crashes.
                if (!string.IsNullOrEmpty(Dinero))
                    ExchangeRateOfMoneyForPoints( int.Parse(Dinero));

            }
            catch (System.Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public async void ExchangeRateOfMoneyForPoints( double dinero)
        {
            try
            {
                // Amounts of zero or below are ignored, with no request and no message.
                if (dinero > 0)
                {
                    App.Instance.ShowPopupLoading(false);
                    // Requests a quote for the current account, with 0 as the middle argument and
                    // the money amount last. The HidePopup below runs only on success; the catch
                    // hides the popup otherwise.
                    TasaCambio = await DataAccess.DataAccess.GetTasaDeCambioAsync(Settings.IdCuenta, 0, dinero);
                    // iValor overwrites valorCalculado, so the amount shown and later transferred
                    // is the value returned by the server, not the typed one.
                    TasaCambio.valorCalculado = TasaCambio.iValor;
                    App.Instance.HidePopup();
                    // Example: a quote of 250 points against SaldoPuntos 200 shows the shortage
                    // popup and leaves VisibleValores false; at 200 or fewer points the values
                    // panel appears.
                    if (TasaCambio.puntosCalculados > App.CurrentAccount.SaldoPuntos)
                    {
                        VisibleTransaccionSinPuntosSuficientes = true;
                        DialogParameters popUp_Mensaje = new DialogParameters();
                        popUp_Mensaje.Add("Message", "No tienes " + TasaCambio.NombrePunto + " suficientes para esta transacción");
                        popUp_Mensaje.Add("Button", "Aceptar");
                        popUp_Mensaje.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", popUp_Mensaje, CloseDialogCallback);
                    }
                    else
                    {

                        // The displayed total comes from App.CurrentUserAccount.Points.Saldo,
                        // while the check above used App.CurrentAccount.SaldoPuntos. "{0:N0}"
                        // rounds to whole units with the current culture's group separators, e.g.
                        // 5000 becomes "5,000" in an English culture.
                        TotalPuntosDisponibles = string.Format("{0:N0}", App.CurrentUserAccount.Points.Saldo);
                        TipoPuntos = App.TipoPunto;
                        DineroTransferir = string.Format("{0:N0}", TasaCambio.valorCalculado);
                        PuntosTransferir = TasaCambio.puntosCalculados.ToString();
                        VisibleValores = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // The loading popup must be hidden here too, because the exception skipped the
                // success path's HidePopup.
                App.Instance.HidePopup();
                DialogParameters popUp_Mensaje = new DialogParameters();
                popUp_Mensaje.Add("Message", ex.Message );
                popUp_Mensaje.Add("Button", "Aceptar");
                popUp_Mensaje.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popUp_Mensaje);
            }
        }
        void CloseDialogCallback(IDialogResult dialogResult)
        {

        }
        /// <summary>
        /// Relies on ExchangeRateOfMoneyForPoints having set TasaCambio and on OnNavigatedTo having
        /// set CurrentUserTransfer; any failure here is logged and shown in a popup, and only one
        /// transfer runs at a time.
        /// </summary>
        public async void TransferirPuntos()
        {
            if (_transfiriendo)
                return;
            _transfiriendo = true;
            try
            {
                // Sends the quoted valorCalculado from the current account to the destination
                // stored by OnNavigatedTo. A null TasaCambio or CurrentUserTransfer throws before
                // the request is made and lands in the catch.
                ResponseTransferCode result = await DataAccess.DataAccess.TransferCode(new TransferbyCodeObjRest
                {
                    Valor = TasaCambio.valorCalculado,
                    IDPagina = 292,
                    IDCuentaDestino = CurrentUserTransfer.IDCuentaDestino,
                    IDCuentaOrigen = Settings.IdCuenta

                });
                Transferencia = result;
                // A nonzero IDCodigo counts as a server-side rejection and its Mensaje is shown;
                // only 0 counts as success.
                if (Transferencia.IDCodigo != 0)
                {
                    TextoErrorInfo = Transferencia.Mensaje;
                    VisibleValores = false;
                    VisibleTransaccionErronea = true;

                }
                else
                {
                    NumTransaccion = Transferencia.IDTransaccionOrigen + "";
                    VisibleValores = false;
                    VisibleTransaccionExitosa = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                CallAlert.CallAlertDefault(ex.Message, null, _PopUpService);
            }
            finally
            {
                // Cleared in finally, so a failed or rejected transfer still allows another
                // attempt.
                _transfiriendo = false;
            }

        }

        public void NavegarAlHome() => App.Instance.ClearNavigationToHome();
        #endregion
    }
}
