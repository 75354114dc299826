/*
 * Lets the user type a code by hand and passes it to the screen that opened the popup. The
 * constructor stores an invoker value. On send, non-empty text is routed by that value to the
 * static instance of the scan-code or transfer-points handler, and then the popup closes. The
 * close button only dismisses the popup.
 */
using NorleTro.Models.Enums;
using NorleTro.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_TypingCode : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set once in the constructor; decides which handler receives the typed code.
        /// </summary>
        CaseEnums.InvokerPopUp_TypingCode Invoker;
        public PopUp_TypingCode(CaseEnums.InvokerPopUp_TypingCode invoker)
        {
            InitializeComponent();
            Invoker = invoker;
            
        }

        void BtnClose(System.Object sender, System.EventArgs e)
        {
            PopupNavigation.PopAsync(true);
        }

        void BtnSendCode(System.Object sender, System.EventArgs e)
        {
            // Null or empty text does nothing, and the popup stays open.
            if (!string.IsNullOrEmpty(EdTxtCodigo.Text))
            {
                switch (Invoker)
                {
                    case CaseEnums.InvokerPopUp_TypingCode.ScanCode:
                        // Only the scan-code path logs this event, and it reads
                        // App.CurrentAccount, so an account must already be set.
                        GasCall.Track_Event("select_content",
                            new Dictionary<string, string> {
                                {"ParameterTarget", "leer_codigo"},
                                {"ParameterLocation", "general"},
                                {"ParameterType", "btn"},
                                {"ParameterText", "enviar_codigo"},
                                {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                            });
                        ScanCode.instance.SendCode(EdTxtCodigo.Text);                        
                        break;

                    case CaseEnums.InvokerPopUp_TypingCode.TransferPoints:
                        ScanTransferPoints.instance.SendCode(EdTxtCodigo.Text);
                        break;

                    // Any other invoker value sends nothing, but the popup still closes below.
                    default:
                        break;
                }
                PopupNavigation.PopAsync(true);

            }
        }
    }
}
