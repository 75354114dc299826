/*
 * Drives a password-recovery step that sends a verification code for a user handed in through
 * navigation, then routes to code entry or back to login. OnNavigatingTo and OnNavigatedTo both
 * copy "User" and "Number" from the parameters and hide the loading popup. SendSmsCommand calls
 * SendCodeUtil.SendCodeUtilAsync with the stored User. On status 0 the returned user data is kept
 * and passed to RecoveryCodePage once the dialog closes; statuses 1 to 3 only show the message,
 * and any other status shows it and then opens LoginPage.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Services;
using NorleTro.Util;
using NorleTro.Models.Enums;
using NorleTro.Models;
using NorleTro.Views;

namespace NorleTro.ViewModels
{
    public class SmsRecoveryPageViewModel : BindableBase, INavigationAware
    {
        public SmsRecoveryPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            NavigationService = navigationService;
            _dialogService = dialogService;

            _PopUpService = PopUpService;

            SendSmsCommand = new DelegateCommand(SendSms);
        }

        /// <summary>
        /// Uses fixed concept 83 and product 49. The local IDConcepto shadows the field, so the
        /// field's value is not what gets passed.
        /// </summary>
        private async void SendSms()
        {
            try
            {
                int IDConcepto = 83;
                int IDProducto = 49;
                // User is null if navigation never supplied a "User" parameter.
                string email = User;

                object[] result = await SendCodeUtil.SendCodeUtilAsync(IDConcepto, IDProducto, "recuperes la contraseña", email);

                // Status 0 means the code was sent, and result[2] carries the EditUpdateDataUser
                // needed by RecoveryCodePage.
                if ((int)result[0] == 0)
                {
                    sendCodewithDataUser = (EditUpdateDataUser)result[2];
                    DialogParameters p = new DialogParameters();
                    p.Add("Message", (string)result[1]);
                    p.Add("Button", "Aceptar");
                    p.Add("SVGImage", "SVGError.svg");

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", p, CloseDialogCallbackNavigateRecoveryCodePage);
                }
                else
                {
                    var status = (int)result[0];

                    // Statuses 1, 2 and 3 keep the user on this page; every other nonzero status
                    // sends them to login after the alert closes.
                    if (status == 1 || status == 2 || status == 3)
                    {
                        CallAlert.CallAlertDefault((string)result[1], CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
                    }
                    else
                    {
                        CallAlert.CallAlertDefault((string)result[1], CloseDialogCallbackNavigateToLogin, _PopUpService, "SVGError.svg", "Aceptar");
                    }
                    
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including a failed cast of the result entries, is shown to the
                // user as an alert with its message.
                CallAlert.CallAlertDefault(ex.Message, CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
            }
        }

        private async void CloseDialogCallbackNavigateToLogin(IDialogResult dialogResult)
        {
            await NavigationService.NavigateAsync(nameof(LoginPage));
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Runs after the success dialog closes; it passes User, the verification origin 1 and the
        /// stored user data.
        /// </summary>
        private async void CloseDialogCallbackNavigateRecoveryCodePage(IDialogResult dialogResult)
        {
            NavigationParameters navigationParams = new NavigationParameters();
            navigationParams.Add("User", User);
            navigationParams.Add("IDTipoOrigenVerificacion", 1);
            navigationParams.Add("SendCodewithDataUser", sendCodewithDataUser);
            await NavigationService.NavigateAsync(nameof(RecoveryCodePage), navigationParams);

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Both navigation hooks set the same fields, so values are in place whichever hook runs
        /// first.
        /// </summary>
        public void OnNavigatingTo(INavigationParameters parameters)
        {
            if ((string)parameters["User"] != null)
            {
                User = (string)parameters["User"];
            }

            if ((string)parameters["Number"] != null)
            {
                Number = (string)parameters["Number"];
            }

            App.Instance.HidePopup();
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {

            if ((string)parameters["User"] != null)
            {
                User = (string)parameters["User"];
            }

            if ((string)parameters["Number"] != null)
            {
                Number = (string)parameters["Number"];
            }

            App.Instance.HidePopup();
        }

        public string TextLabelNumber
        {
            get { return _textLabelNumber; }
            set { SetProperty(ref _textLabelNumber, value); }
        }

        public string TextLabelAviso
        {
            get { return _textLabelAviso; }
            set { SetProperty(ref _textLabelAviso, value); }
        }
        public string Number
        {
            get { return _number; }
            set
            {
                SetProperty(ref _number, value);
            }
        }


        public string User
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }

        public DelegateCommand SendSmsCommand { get; private set; }

        private string _textLabelNumber = "Se enviará un código al siguiente celular:";
        /// <summary>
        /// The field initializer reads App.CurrentProgram, so a program must be loaded before this
        /// view model is created.
        /// </summary>
        private string _textLabelAviso = "Si el número de teléfono no corresponde al tuyo, por favor restablece la contraseña por vía email o comunícate al " + App.CurrentProgram.NumeroCallCenterBta;
        private string _number = string.Empty;
        private string _user;
        private int IDConcepto = 16;

        public INavigationService NavigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IDialogService _PopUpService;
        private EditUpdateDataUser sendCodewithDataUser;
    }
}
