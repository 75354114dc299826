/*
 * Drives a screen for transferring points by scanning a personal QR code. The constructor stores
 * itself in the static Instance, reads the point type and the program's permission flag from App,
 * and sets up the first overlay and its message. HidePrimeraCapa hides the overlay and asks the
 * ScanTransferPoints view to start analysing codes. NavigateToTransferPoints validates a code
 * through DataAccess and either opens TransferPoints with the result or shows an error face and
 * message with the overlay back.
 */
using System;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using NorleTro.DataAccess;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.Util;
using NorleTro.Views;
using Rg.Plugins.Popup.Services;
using static NorleTro.Models.Enums.CaseEnums;

namespace NorleTro.ViewModels
{
    public class ScanTransferPointsViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        private string _tipoPunto;
        /// <summary>
        /// Set in the constructor, so it always refers to the most recently constructed instance.
        /// </summary>
        public static ScanTransferPointsViewModel Instance;
        public string TipoPunto
        {
            get { return _tipoPunto; }
            set { SetProperty(ref _tipoPunto, value); }
        }
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Static like in ScanCodeViewModel, so every instance of this class shares the icon
        /// values.
        /// </summary>
        public static string _IconFlash = "\uE9A4";
        public static string _IconKeyboard = "\uE99F";
        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        private string _Titulo;

        public string Titulo
        {
            get { return _Titulo; }
            set { SetProperty(ref _Titulo, value); }
        }
        private string _TxtMess;

        public string TxtMess
        {
            get { return _TxtMess; }
            set { SetProperty(ref _TxtMess, value); }
        }
        private string _TipoCara;

        public string TipoCara
        {
            get { return _TipoCara; }
            set { SetProperty(ref _TipoCara, value); }
        }
        private bool _VisibleTipoCara;

        public bool VisibleTipoCara
        {
            get { return _VisibleTipoCara; }
            set { SetProperty(ref _VisibleTipoCara, value); }
        }
        private bool _VisibleTransferir;

        public bool VisibleTransferir
        {
            get { return _VisibleTransferir; }
            set { SetProperty(ref _VisibleTransferir, value); }
        }
        private bool _VisibleCapa;

        public bool VisibleCapa
        {
            get { return _VisibleCapa; }
            set { SetProperty(ref _VisibleCapa, value); }
        }
        public string IconFlash
        {
            get { return _IconFlash; }
            set { SetProperty(ref _IconFlash, value); }
        }
        public string IconKeyboard
        {
            get { return _IconKeyboard; }
            set { SetProperty(ref _IconKeyboard, value); }
        }
        public void ChangeFlash()
        {
            if (IconFlash == "\uE9A0")
            {
                IconFlash = "\uE9A4";
            }
            else
            {
                IconFlash = "\uE9A0";
            }
        }
        /// <summary>
        /// Default message, set by the constructor and restored each time the overlay is dismissed.
        /// </summary>
        private string MensajeNeutro = "Puedes transferir puntos a otras personas\nescaneando el QR personal ubicado en la\nsección de Mi cuenta. \nPodrás transferir hasta $1 000 000 por día.";

        public ScanTransferPointsViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            IEventAggregator ea)
        {
            Instance = this;
            VisibleCapa = true;
            _navigationService = navigationService;
            TipoPunto = App.TipoPunto;
            OnTappedTransferirAhora = new DelegateCommand(HidePrimeraCapa);
            TypingCode = new DelegateCommand(Typing);
            // When the program does not allow an amount in redemption, the "CaraLimite" face is
            // shown from the start.
            VisibleTransferir = App.CurrentProgram.PermitirCantidadEnRedencion;
            if (!VisibleTransferir)
            {
                TipoCara = "CaraLimite";
                VisibleTipoCara = true;
            }
            // Built from App.TipoPunto, so a point type of "Puntos" gives "Transferir Puntos".
            Titulo = "Transferir " + TipoPunto;
            TxtMess = MensajeNeutro;
        }
        public DelegateCommand OnTappedTransferirAhora { get; set; }
        public DelegateCommand TypingCode { get; set; }
        private async void Typing()
        {
            
            await PopupNavigation.PushAsync(new PopUp_TypingCode(InvokerPopUp_TypingCode.TransferPoints), true);
        }
        /// <summary>
        /// Hides the overlay before enabling code analysis on the view's static instance, then
        /// clears the face and puts back the neutral message.
        /// </summary>
        public async void HidePrimeraCapa()
        {
            VisibleCapa = false;
            ScanTransferPoints.instance.HabilitarAnalisisDeCodigo();
            TipoCara = "";
            TxtMess = MensajeNeutro;
        }
        public async void NavigateToTransferPoints(String Code)
        {
            App.Instance.ShowPopupLoading();

            ValidateCodeObjRest oValidateCode = new ValidateCodeObjRest()
            {
                Codigo = Code,
                IdCuenta = App.CurrentAccount.IDCuenta,
                IDPrograma = App.CurrentAccount.IDPrograma,
                IDPagina = 0
            };

            // The loading popup is hidden only after this call returns, so an exception here
            // leaves it open.
            ResponseValidateCode respValidateCode = await DataAccess.DataAccess.ValidateCode(oValidateCode);
            App.Instance.HidePopup();
            // A code counts as valid only when validation returns IDCodigo 0 and it is not the
            // current account's own Uuid, so scanning one's own QR takes the error branch.
            if (respValidateCode.IDCodigo == 0 && Code != App.CurrentAccount.Uuid)
            {
                // The overlay is set visible before navigating, so it is showing again when the
                // user comes back.
                VisibleCapa = true;
                NavigationParameters parameters = new NavigationParameters {
                    { "Codigo", Code },
                    { "Data", respValidateCode }
                };
                await _navigationService.NavigateAsync("TransferPoints", parameters);
            }
            else
            {
                // Clearing TipoCara first makes the following "CaraError" assignment a real
                // change, so SetProperty raises the notification even when the error face was
                // already set.
                TipoCara = "";
                TxtMess = "No se puede escanerar, \nno es un QR Valido";
                TipoCara = "CaraError";
                VisibleTipoCara = true;
                VisibleCapa = true;
                VisibleTransferir = true;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            
            // As in ScanCodeViewModel, the title changes only when TitleMenu is present.
            if ((string)parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }
        }
    }
}
