/*
 * Shows a generic message popup through Prism's dialog service, passing message, button text and
 * icon as dialog parameters and handing the close result to the caller's callback.
 */
using Prism.Services.Dialogs;
using System;
namespace NorleTro.Util {
    public interface CallAlert {
        public static void CallAlertDefault(string mensaje, Action<IDialogResult> CloseDialogRedirection, IDialogService _PopUpService, string iconImage = "SVGError.svg", string buttonOK = "Aceptar") {
            var diaparameter = new DialogParameters();
            diaparameter.Add("Message", mensaje);
            diaparameter.Add("Button", buttonOK);
            diaparameter.Add("SVGImage", iconImage);
            _PopUpService.ShowDialog("PopUp_MensajeGenerico", diaparameter, CloseDialogRedirection);
        }
    }
}
