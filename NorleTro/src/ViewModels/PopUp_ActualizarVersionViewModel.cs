/*
 * Backs the forced-update popup page. The constructor reads App.CurrentProgram, so the program
 * configuration must already be loaded; it also decides whether a cancel option is visible and
 * sets the message and a default image. Accepting opens the platform's store page in the external
 * browser without closing the popup, and cancelling raises RequestClose with "result" = false.
 * OnDialogOpened, when called, replaces the message with a fixed text and takes the image from the
 * parameters.
 */
using NorleTro.DataAccess;
using NorleTro.Models;

using Rg.Plugins.Popup.Services;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using System;
using Prism.Services.Dialogs;
using System.Timers;
using Device = Xamarin.Forms.Device; using Xamarin.Essentials;

namespace NorleTro.ViewModels
{
    public class PopUp_ActualizarVersionViewModel : BindableBase
    {

        public PopUp_ActualizarVersionViewModel()
        {
            AcceptButtonCommand = new DelegateCommand(AcceptButton);
            CancelButtonComand = new DelegateCommand(CancelButton);
            Inicializar();
        }

        public event Action<IDialogParameters> RequestClose;
        public DelegateCommand AcceptButtonCommand { get; }
        public DelegateCommand CancelButtonComand { get; }

        private string _SVGImage;
        public string SVGImage
        {
            get
            {
                return this._SVGImage;
            }
            set
            {
                this.SetProperty<string>(ref this._SVGImage, value, "SVGImage");
            }
        }
        private string _message;
        public string Message
        {
            get
            {
                return this._message;
            }
            set
            {
                this.SetProperty<string>(ref this._message, value, "Message");
            }
        }
        private bool _verCancelarActualizado;
        public bool VerCancelarActualizado
        {
            get
            {
                return this._verCancelarActualizado;
            }
            set
            {
                this.SetProperty<bool>(ref this._verCancelarActualizado, value, "VerCancelarActualizado");
            }
        }
        private bool _resultButton;
        public bool ResultButton
        {
            get
            {
                return this._resultButton;
            }
            set
            {
                this.SetProperty<bool>(ref this._resultButton, value, "ResultButton");
            }
        }

        /// <summary>
        /// Raises RequestClose directly, so at least one handler must be subscribed when cancel is
        /// pressed.
        /// </summary>
        void CancelButton()
        {
            ResultButton = false;
            DialogParameters p = new DialogParameters();
            p.Add("result", ResultButton);

            RequestClose(p);
        }

        /// <summary>
        /// Accepting only opens the store; the popup stays open, and no RequestClose is raised.
        /// </summary>
        void AcceptButton()
        {
            ShowStore();
        }

        /// <summary>
        /// Builds the Google Play URL from the running app's package name on Android and uses
        /// App.urlAppStore on iOS. On any other platform storeUrl stays an empty string when it is
        /// passed to Browser.OpenAsync.
        /// </summary>
        public async void ShowStore()
        {
            string devicePackageName = AppInfo.PackageName;
            string deviceVersionName = AppInfo.Version.ToString();

            string storeUrl = "";

            string googlePlayStoreUrl = "https://play.google.com/store/apps/details?id=" + devicePackageName;
            string AppleStoreUrl = App.urlAppStore;


            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    {
                        storeUrl = googlePlayStoreUrl;

                        break;
                    }
                case Device.iOS:
                    {
                        storeUrl = AppleStoreUrl;


                        break;
                    }
            }


            await Browser.OpenAsync(storeUrl, BrowserLaunchMode.External);

        }


        public void Inicializar()
        {
            // The cancel option is shown only when the program does not set
            // IsVisibleActualizarVersionApp.
            VerCancelarActualizado = (!App.CurrentProgram.IsVisibleActualizarVersionApp) ? true : false;
            Message = App.CurrentProgram.ActualizarVersionApp;

            // Because SVGImage is cleared just before the check, it always ends up as the embedded
            // alert image resource.
            SVGImage = null;
            if (string.IsNullOrEmpty(SVGImage))
                SVGImage = "resource://NorleTro.Images.imagesalert.png";
        }



        /// <summary>
        /// Overrides the configured message with a fixed text; a missing or empty "SVGImage"
        /// parameter falls back to "Alert.svg".
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            this.Message = "Debes actualizar la versión de tu app, tan pronto como puedas";
            this.SVGImage = parameters.GetValue<string>("SVGImage");
            if (string.IsNullOrEmpty(SVGImage))
                this.SVGImage = "Alert.svg";

        }
    }
}
