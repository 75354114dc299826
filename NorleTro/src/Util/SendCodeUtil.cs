/*
 * Requests a verification code by SMS or email and packs the outcome into an object array for the
 * caller. The request goes to DataAccess.AuthorizeGenerate with the current account's ids for
 * concepts 15 and 11, and otherwise to Service.AuthorizeGenerateOutToken with zero ids and an
 * optional username. A resend counter read from the application's Properties is compared with the
 * program's retry limit before any call is made.
 */
using System;
using System.Threading.Tasks;
using NorleTro.Models;
using NorleTro.Services;
namespace NorleTro.Util {
    public interface SendCodeUtil {
        public class newObjectSMS {
            public int Flag { get; set; }
            public string msn { get; set; }
            public EditUpdateDataUser PassDataUSser { get; set; }
        }
        /// <summary>
        /// Result layout: [0, confirmation text, request] on success, [1, server message, null] on
        /// a nonzero result code, [2, retry text, null] on a null result, [3, limit message] past
        /// the limit, [4, exception message] on any exception.
        /// </summary>
        public static async Task<object[]> SendCodeUtilAsync(int IDConcepto, int IDNotificacion, string completeString, string UserorEmail = null, string ContactData = null, string SourceTypeId = null) {
            try {
                EditUpdateDataUser amedebom = new EditUpdateDataUser();
                amedebom.IDPrograma = App.CurrentAccount != null ? App.CurrentAccount.IDPrograma : Constants.IdProgram;
                amedebom.IDConcepto = IDConcepto;
                amedebom.IDTypeNotification = IDNotificacion;
                amedebom.ContactData = ContactData;
                amedebom.SourceTypeId = SourceTypeId;
                // These two concepts need App.CurrentAccount; if it is null the access throws and
                // the caller gets code 4.
                if (IDConcepto == 15 || IDConcepto == 11) {
                    amedebom.IDPersona = App.CurrentAccount.IDPersona;
                    amedebom.IDCuenta = App.CurrentAccount.IDCuenta;
                } else {
                    amedebom.IDPersona = 0;
                    amedebom.IDCuenta = 0;
                    if (!string.IsNullOrEmpty(UserorEmail)) {
                        amedebom.Username = UserorEmail;
                    }
                }
                var intentos = 0;
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("IntentosReenvioSms")) {
                    intentos = int.Parse(Xamarin.Forms.Application.Current.Properties["IntentosReenvioSms"].ToString());
                }
                // The check is <=, so with a limit of 3 a stored count of 3 still sends and only 4
                // or more is refused; this method never changes the counter.
                if (intentos <= App.CurrentProgram.IntentosReenvioMensajesPassword) {
                    App.Instance.ShowPopupLoading(false);
                    ResultUpdateDataUser result = new ResultUpdateDataUser();
                    if (IDConcepto == 15 || IDConcepto == 11) {
                        result = await DataAccess.DataAccess.AuthorizeGenerate(amedebom);
                    } else {
                        result = await Service.AuthorizeGenerateOutToken(amedebom);
                    }
                    App.Instance.HidePopup();
                    string tipentornov = "";
                    // Only notification 49 is worded as SMS; any other id is worded as Email.
                    if (IDNotificacion == 49) {
                        tipentornov = "SMS";
                    } else {
                        tipentornov = "Email";
                    }
                    App.Instance.HidePopup();
                    if (result != null) {
                        if (result.Code == 0) {
                            object[] response = new object[] { 0, "Te hemos enviado un " + tipentornov + " para que " + completeString, amedebom };
                            return response;
                        } else {
                            object[] response = new object[] { 1, result.Message, null };
                            return response;
                        }
                    } else {
                        object[] response = new object[] { 2, "Ha ocurrido un problema con el envío del " + tipentornov + ", inténtalo de nuevo en un momento", null };
                        return response;
                    }
                } else {
                    object[] response = new object[] { 3, App.CurrentProgram.MensajeErrorReenvioMensajesPassword };
                    return response;
                }
            } catch (Exception ex) {
                App.Instance.HidePopup();
                object[] response = new object[] { 4, ex.Message };
                return response;
            }
        }
    }
}
