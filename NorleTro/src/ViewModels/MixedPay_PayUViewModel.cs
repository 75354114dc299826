/*
 * Receives the SolicitudPagoMixto passed under the "PayUForm" navigation key, keeps it in
 * NewsItemSelected and hands it to MixedPay_PayU.Instance.CallWebView.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Essentials;

using NorleTro.Models.Custom;
using NorleTro.Views;
using NorleTro.Controls;
using Prism.Navigation;

namespace NorleTro.ViewModels
{
    public class MixedPay_PayUViewModel : ViewModelBase
    {
        public string _SourceUrl = null;

        public MixedPay_PayUViewModel()
        {

        }
        public string Title { get; set; }

        public SolicitudPagoMixto NewsItemSelected { get; set; }

        public string SourceUrl
        {
            get => _SourceUrl;
            set => SetProperty(ref _SourceUrl, value);
        }
                
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // A value of another type makes the cast throw, and the catch only writes the
                // exception to the console, so CallWebView is not reached.
                NewsItemSelected = (SolicitudPagoMixto)parameters["PayUForm"];
                MixedPay_PayU.Instance.CallWebView(NewsItemSelected);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
