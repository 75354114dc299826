/*
 * Lists the benefits offered by one commerce and opens the detail page for the tapped one.
 * OnNavigatedTo takes the commerce from the "SelectedCommerce" parameter and starts Inicializar.
 * Inicializar sets the title from the commerce's program name and loads its benefits. The tap
 * command forwards CommerceBenefitsSelected under the "SelectedCommerceBenefitsDetail" key, which
 * CommerceBenefitsDetailViewModel reads in its own OnNavigatedTo.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    class CommerceBenefitsViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private Commerce _selectedCommerce;
        private string _Title;
        private List<BenefitsCommerce>_CommerceBenefits = new List<BenefitsCommerce>();
        public DelegateCommand OnTappedCommerceBenefits { get; set; }

        private BenefitsCommerce _lastTappedItem;
        public CommerceBenefitsViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            OnTappedCommerceBenefits = new DelegateCommand(SelectedCommerceBenefitsEvent);
        }

        /// <summary>
        /// Runs without being awaited by OnNavigatedTo, so the list appears only once the remote
        /// call completes.
        /// </summary>
        private async void Inicializar()
        {
            if (SelectedCommerce!=null)
            {
                Title = SelectedCommerce.NombrePrograma;
                // Only the stored person and account ids and the commerce's IDComercio vary per
                // call; the other positional arguments are fixed.
                var t = await DataAccess.DataAccess.GetBenefitsComercioAsync(8, "false", -1, 0, 0, 999999999, "", 0, Settings.IdPersonaAutenticada, Settings.IdCuenta, -1, Settings.IdPersonaAutenticada, "false", "true", SelectedCommerce.IDComercio);
                // Stamps every item with the commerce's program name before publishing, so the
                // bound list already carries it.
                t.ForEach(p => { p.NombreComercio=SelectedCommerce.NombrePrograma; });
                // Replacing the whole list raises a single change notification; the items were
                // changed beforehand, so no per-item notification is needed.
                CommerceBenefits = t;
            }
        }

        public List<BenefitsCommerce> CommerceBenefits
        {
            get { return _CommerceBenefits; }
            set { SetProperty(ref _CommerceBenefits, value); }
        }
        public Commerce SelectedCommerce
        {
            get { return _selectedCommerce; }
            set { SetProperty(ref _selectedCommerce, value); }
        }
        public string Title
        {
            get { return _Title; }
            set {
                SetProperty(ref _Title, value);
            }
        }
         
        /// <summary>
        /// A plain auto-property with no change notification; it is set from outside and read when
        /// a tap fires.
        /// </summary>
        public BenefitsCommerce CommerceBenefitsSelected { get; set; }
        public BenefitsCommerce LastTappedItem
        {
            get { return _lastTappedItem; }
            set { SetProperty(ref _lastTappedItem, value); }
        }


        /// <summary>
        /// Copies the tapped item into the notifying LastTappedItem and passes it on. If nothing is
        /// selected, a null parameter is passed, and the detail view model then skips its setup
        /// because it checks for null.
        /// </summary>
        public void SelectedCommerceBenefitsEvent()
        {
            try
            {

                LastTappedItem = CommerceBenefitsSelected;
                NavigationParameters navigationParametersT = new NavigationParameters();
                navigationParametersT.Add("SelectedCommerceBenefitsDetail", LastTappedItem);
                _navigationService.NavigateAsync(nameof(Views.CommerceBenefitsDetail), navigationParametersT);
            }
            catch (Exception)
            {
            }

        }
      
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without this parameter nothing is loaded and the list stays empty.
            if (parameters["SelectedCommerce"] != null)
            {
                SelectedCommerce = (Commerce)parameters["SelectedCommerce"];
                Inicializar();
            }

        }
    }
}
