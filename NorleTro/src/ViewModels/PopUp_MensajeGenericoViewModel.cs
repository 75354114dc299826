/*
 * Backs a generic message dialog shown through Prism's dialog service. OnDialogOpened copies the
 * message, button caption and SVG image name from the dialog parameters into bindable properties,
 * and CloseCommand asks the host to close the dialog.
 */
namespace NorleTro.ViewModels
{
    using System;
    using Acr.UserDialogs;
    using FFImageLoading.Forms;
    using Prism.Commands;
    using Prism.Common;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Prism.Services;
    using Prism.Services.Dialogs;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Forms;
    using NorleTro.Helpers;
    using NorleTro.Models.Rest;
    using Xamarin.Auth;
    using Xamarin.Essentials;

    public class PopUp_MensajeGenericoViewModel : BindableBase, IDialogAware
    {
        public PopUp_MensajeGenericoViewModel()
        {
            CloseCommand = new DelegateCommand(() =>
            {
                // Raising RequestClose with null sends no result parameters back to whoever opened
                // the dialog.
                RequestClose.Invoke(null);
            });
        }

        public DelegateCommand CloseCommand { get; }

        private string _SVGImage;
        public string SVGImage
        {
            get => _SVGImage;
            set => SetProperty(ref _SVGImage, value);
        }

        private string _message;
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        private string _ButtonMessage;
        public string ButtonMessage
        {
            get => _ButtonMessage;
            set => SetProperty(ref _ButtonMessage, value);
        }

        public event Action<IDialogParameters> RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The keys must match the ones the caller adds; the product detail view model passes
            // exactly Message, Button and SVGImage.
            Message = parameters.GetValue<string>("Message");
            ButtonMessage = parameters.GetValue<string>("Button");
            SVGImage = parameters.GetValue<string>("SVGImage");

            // Missing or empty image and button values fall back to defaults, so a caller that
            // passes only Message still gets the error icon and a Cerrar button.
            if (string.IsNullOrEmpty(SVGImage))
            {
                SVGImage = "SVGError.svg";
            }

            if (string.IsNullOrEmpty(ButtonMessage))
            {
                ButtonMessage = "Cerrar";
            }
        }
    }
}
