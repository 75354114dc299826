/*
 * Drives the benefits map for one selected commerce. On navigation it takes the commerce from the
 * parameters and reads the device position with a 10-second timeout, showing a loading popup
 * meanwhile. It stores the coordinates in bindable properties, fetches that commerce's locations
 * near the point for the current program, and passes them to the map page's static instance to
 * draw pins. Any failure in that chain hides the loader, shows the generic popup with a GPS
 * message and resets all three coordinates to zero.
 */
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using NorleTro.Views;

namespace NorleTro.ViewModels
{
    class MapPageBenefitsViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        public MapPageBenefitsViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
        }

        double _altitude;
        public double Altitude
        {
            get { return _altitude; }
            set { SetProperty(ref _altitude, value, nameof(Altitude)); }
        }

        double _latitude;
        public double Latitude
        {
            get { return _latitude; }
            set { SetProperty(ref _latitude, value, nameof(Latitude)); }
        }

        double _longitude;
        public double Longitude
        {
            get { return _longitude; }
            set { SetProperty(ref _longitude, value, nameof(Longitude)); }
        }

        /// <summary>
        /// This is async void, so the caller does not wait and every error must be handled by the
        /// catch below. When the geolocator is not supported, nothing happens: no popup is shown
        /// and no pins are drawn.
        /// </summary>
        private async void UseGps()
        {

            try
            {
                if (CrossGeolocator.IsSupported)
                {
                    // The loading popup is shown just before the position request. It is hidden
                    // after the request succeeds or in the catch, so it never stays up.
                    App.Instance.ShowPopupLoading(false);
                    var locator = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));

                    Altitude    = locator.Altitude;
                    Latitude    = locator.Latitude;
                    Longitude   = locator.Longitude;

                    App.Instance.HidePopup();
                    // Coordinates are formatted with the current culture and commas are turned
                    // into dots, so a value such as 4,61 under a comma-decimal culture is sent as
                    // 4.61. BenefitsCommerceSelected and App.CurrentProgram must be set, or the
                    // resulting exception lands in the catch.
                    List<Models.Ubicaciones> BenefitsCommercePointsTemp = await DataAccess.DataAccess.GetUbicaciones(BenefitsCommerceSelected.IDPersona, Latitude.ToString().Replace(',', '.'), Longitude.ToString().Replace(',', '.'), App.CurrentProgram.IdPrograma);

                    MapPageBenefits.Instance.DibujarPines(BenefitsCommercePointsTemp, Latitude, Longitude);
                }
            }
            catch (System.Exception ex)
            {
                // The catch also covers failures of the location fetch and of pin drawing, so
                // those errors show the same GPS-unavailable message.
                App.Instance.HidePopup();
                DialogParameters popupParameters = new DialogParameters();
                popupParameters.Add("Message", "El GPS no esta disponible, por favor actívelo en la configuración de su celular.");
                popupParameters.Add("Button", "Aceptar");
                popupParameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters, CloseDialogCallback);

                // Zeroing the coordinates notifies bindings, so the view does not keep a stale
                // position after a failure.
                Altitude = 0;
                Latitude = 0;
                Longitude = 0;
            }


        }

        /// <summary>
        /// Closing the popup triggers no further action.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        public BenefitsCommerce BenefitsCommerceSelected { get; set; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the parameter, the previous commerce stays selected and no GPS lookup
            // starts.
            if (parameters["SelectedCommerceBenefitsDetail"] != null)
            {
                BenefitsCommerceSelected = (BenefitsCommerce)parameters["SelectedCommerceBenefitsDetail"];
                UseGps();
            }
        }

        /// <summary>
        /// Takes the commerce as OnNavigatedTo does; the GPS lookup starts there alone, once a
        /// navigation.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters["SelectedCommerceBenefitsDetail"] != null)
            {
                BenefitsCommerceSelected = (BenefitsCommerce)parameters["SelectedCommerceBenefitsDetail"];
            }
        }

    }
}
