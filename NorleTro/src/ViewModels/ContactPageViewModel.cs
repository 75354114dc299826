/*
 * Backs a contact form that sends a free-text message. The description embeds the program's
 * call-center number from App.CurrentProgram. The title can be replaced through the "TitleMenu"
 * parameter. The send command checks that a message was entered, shows a loading popup, and posts
 * the message with the stored user name, password and program id. It then reports the reply, or
 * any exception, through the "PopUp_MensajeGenerico" dialog.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using NorleTro.DataAccess;
using NorleTro.Models.Custom;

namespace NorleTro.ViewModels
{
    public class ContactPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private string _title;
        private string _contactMessage;
        /// <summary>
        /// Both this initializer and the constructor read App.CurrentProgram, so a program must
        /// already be loaded when the view model is created. The constructor's assignment is the
        /// value that stays.
        /// </summary>
        public string Descripcion { get; set; } = $"A nuestra línea de atención {App.CurrentProgram.NumeroCallCenterPais} y si deseas darnos tu opinión escríbenos un mensaje.";
        private readonly IDialogService _PopUpService;
        public ContactPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {

            _PopUpService = PopUpService;
            _dialogService = dialogService;
            Title = "Contáctenos";
            Descripcion = $"A nuestra línea de atención {App.CurrentProgram.NumeroCallCenterPais} y si deseas darnos tu opinión escríbenos un mensaje.";
            OnClickSendCommand = new DelegateCommand(OnSendContactAsync);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public DelegateCommand OnClickSendCommand { get; set; }
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        public string ContactMessage
        {
            get => _contactMessage;
            set => SetProperty(ref _contactMessage, value);
        }

        private void CloseDialogCallback(IDialogResult dialogResult) { }

        private async void OnSendContactAsync()
        {
            try
            {
                // Only an empty or null message is rejected; a message of only spaces is sent.
                if (string.IsNullOrEmpty(ContactMessage))
                {
                    var dialogParameters = new DialogParameters {
                        { "Message", "Todos los campos son obligatorios" },
                        { "Button", "Aceptar" },
                        {"SVGImage", "SVGError.svg"}
                    };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                    return;
                }

                // The loading popup is hidden after the call and again in the catch, so a failure
                // does not leave it on screen.
                App.Instance.ShowPopupLoading();
                var success = await DataAccess.DataAccess.PostGuardarContactenos(new PostContactenos
                {
                    Usuario = Helpers.Settings.UserName,
                    IDPrograma = Constants.IdProgram,
                    strMensaje = ContactMessage,
                    Password = Helpers.Settings.Password
                });
                App.Instance.HidePopup();
                // Both outcomes show the first entry of lstErrores, so the reply carries its
                // user-facing text there even on success. Only the image differs between the two
                // branches. If the list is empty, the index throws and the catch shows that
                // exception's message.
                if (success.EnvioCorreoExitoso)
                {
                    var dialogParameters = new DialogParameters {
                        { "Message", success.lstErrores[0].Mensaje},
                        { "Button", "Aceptar" },
                        {"SVGImage", "SVGEnviadoCorrero.svg"}
                    };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                }
                else
                {
                    var dialogParameters = new DialogParameters {
                        { "Message", success.lstErrores[0].Mensaje},
                        { "Button", "Aceptar" },
                        {"SVGImage", "SVGError.svg"}
                    };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters, CloseDialogCallback);
                }
                // Cleared after any reply, but not after a validation stop or an exception, so the
                // user's text survives those cases.
                ContactMessage = "";
            }
            catch (Exception e)
            {
                App.Instance.HidePopup();
                var dialogParameters = new DialogParameters {
                    { "Message", e.Message },
                    { "Button", "Aceptar" },
                    {"SVGImage", "SVGError.svg"}
                };
                // No callback is passed here, unlike the other dialogs, because nothing needs to
                // happen on close.
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParameters);
            }
        }
    }
}
