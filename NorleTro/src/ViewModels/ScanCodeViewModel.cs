/*
 * Backs a code-scanning screen. It sets its title from the TitleMenu navigation parameter and
 * switches the flash icon between two fixed strings. Its typing command records an analytics event
 * and opens the manual code-entry popup for the scan flow.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.Views;
using Rg.Plugins.Popup.Services;
using NorleTro.Services;
using NorleTro.Models.Enums;
using static NorleTro.Models.Enums.CaseEnums;

namespace NorleTro.ViewModels
{
    class ScanCodeViewModel : ViewModelBase
    {

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Both icon backing fields are static, so an icon change made through one instance is seen
        /// by every instance of this class.
        /// </summary>
        public static string _IconFlash = "\uE9A4";
        public static string _IconKeyboard = "\uE99F";
        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        public ScanCodeViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {

            _navigationService = navigationService;
            _dialogService = dialogService;
            TypingCode = new DelegateCommand(Typing);
        }
        public DelegateCommand TypingCode { get; set; }
        /// <summary>
        /// Reads App.CurrentAccount.IDCuenta for the event, so a current account must be set before
        /// this command runs.
        /// </summary>
        private async void Typing()
        {
                GasCall.Track_Event("select_content", new Dictionary<string, string>()
                {
                    { "ParameterTarget", "leer_codigo" },
                    { "ParameterLocation", "general" },
                    { "ParameterType", "btn" },
                    { "ParameterText", "escribir_codigo" },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()  }
                });
            // The popup is opened with InvokerPopUp_TypingCode.ScanCode, so the entry popup knows
            // it was started from this scan screen.
            await PopupNavigation.PushAsync(new PopUp_TypingCode(InvokerPopUp_TypingCode.ScanCode), true);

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

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The title is only replaced when TitleMenu is present; otherwise it keeps its
            // previous value.
            if ((string)parameters["TitleMenu"] !=  null)
            {
                Title = (string)parameters["TitleMenu"];
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {

            base.OnNavigatingTo(parameters);
        }
    }
}
