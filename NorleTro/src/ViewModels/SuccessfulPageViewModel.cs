/*
 * Shows the result of a redemption. On arrival it turns the ResponseRedencion passed under the
 * "Compra" key into bound text, a list height and a note flag. Its continue command returns the
 * user to ExpensesPage. GotoHome records an analytics event and sets flagback, which GoToHome
 * reports, so callers can tell whether the continue path was taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Models;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Essentials;

using Xamarin.Forms;
using NorleTro.Controls;

namespace NorleTro.ViewModels
{
    public class SuccessfulPageViewModel : ViewModelBase
    {
        #region Define
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        public DelegateCommand ContinuarCommand { get; set; }

        public bool flagback = false;
        #endregion

        #region Variables

        private string _descripcion;
        public string Descripcion
        {
            get { return _descripcion; }
            set
            {
                SetProperty(ref _descripcion, value);
            }
        }

        private string _observacion;
        public string Observacion
        {
            get { return _observacion; }
            set
            {
                SetProperty(ref _observacion, value);
            }
        }

        private bool isVerNota;
        public bool IsVerNota
        {
            get { return isVerNota; }
            set
            {
                SetProperty(ref isVerNota, value);
            }
        }

        private int alto;
        public int Alto
        {
            get { return alto; }
            set { SetProperty(ref alto, value); }
        }

        #endregion

        public SuccessfulPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IDialogService PopUpService) 
        {
            _navigationService = navigationService;
            ContinuarCommand = new DelegateCommand(GotoHome);
        }

        public async void GotoHome()
        {
            // The event reads App.CurrentAccount.IDCuenta, so a current account must be set before
            // the button is used.
            GasCall.Track_Event("select_content", new Dictionary<string, string> { { "kParameterContentType", "Resumen" }, { "ParameterTarget", "resumen" }, { "ParameterLocation", "general" }, { "ParameterType", "btn" }, { "ParameterText", "continuar" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
            App.CurrentProgram.MostrarWelcomeKit = false; 
            // Set before the await, so GoToHome already returns true while the navigation is still
            // running.
            flagback = true;
            await _navigationService.NavigateAsync(nameof(ExpensesPage));
            return;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Throws if the key is missing or holds another type; the catch below then leaves
                // the page fields as they were.
                ResponseRedencion response = (ResponseRedencion)parameters["Compra"];

                // Each prize gets 90 units of height: three prizes give an Alto of 270, and no
                // prizes give 0.
                Alto = response.lstPremios.Count() * 90;

                // Each prize adds five lines: its short name, its quantity, the order's redemption
                // date, the order's state and a blank separator. The text is appended to whatever
                // Descripcion already holds.
                foreach (CatalogAwards cp in response.lstPremios)
                {
                    Descripcion += cp.NombreCorto + Environment.NewLine;
                    Descripcion += string.Format("Cantidad: {0}", cp.Cantidad) + Environment.NewLine; ;
                    Descripcion += "Fecha de redención: " + response.FechaPedido.ToShortDateString() + Environment.NewLine;
                    Descripcion += "Estado: " + response.Estado + Environment.NewLine;
                    Descripcion += Environment.NewLine;
                }

                Observacion = response.Observaciones;

                // First throws on an empty prize list after Descripcion and Observacion are set,
                // so IsVerNota keeps its value.
                CatalogAwards AwardsFirst = response.lstPremios.First();

                // The note shows when the first prize has any redemption parameters; IsVerNota is
                // only ever set to true here.
                if (AwardsFirst.ParametrosRedimir.Count() > 0)
                {
                    IsVerNota = true;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

        }

        public bool GoToHome()
        {
            return flagback;
        }
    }
}
