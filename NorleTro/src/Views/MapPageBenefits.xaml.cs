/*
 * Shows benefit locations as pins on a map. The constructor centers the map on a fixed start
 * point, and DibujarPines later replaces all pins and recenters on the coordinates it is given.
 * The last constructed page is exposed through a static instance so callers can reach it.
 */
using Plugin.Geolocator;
using NorleTro;
using NorleTro.Controls;
using System;
using System.Collections.Generic;
using NorleTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Maps;
using NorleTro.Services;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPageBenefits : ContentPage
    {
        public static MapPageBenefits Instance;
        public MapPageBenefits()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            Instance = this;
            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(4.736418, -74.087086), Distance.FromMeters(400)));
        }

        public void DibujarPines(List<Ubicaciones> UbicacionesMapa, double Latitude, double Longitude)
        {
            // Both pin collections are reset, so no pin from an earlier call is left.
            customMap.Pins.Clear();
            customMap.CustomPins = new List<CustomPin>();
            var scale = customMap.Scale;
            // The map is centered on the caller's coordinates, not on the pins, with a 400 m
            // radius.
            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Latitude, Longitude), Distance.FromMeters(400)));
            customMap.IsVisible = true;
            Position position = new Position(Latitude, Longitude);

            foreach (var item in UbicacionesMapa)
            {
                double Latitud = item.latitud;
                double Longitud = item.longitud;
                CustomPin customPin = new CustomPin
                {
                    Type = PinType.Place,
                    Position = new Position(item.latitud, item.longitud),
                    Label = item.nombre,
                    Url = "http://xamarin.com/about/",
                    IdParqueadero = 12,

                };
                // Each pin goes into CustomPins, which keeps its extra fields, and into Pins,
                // which shows it on the map.
                customMap.CustomPins.Add(customPin);
                customMap.Pins.Add(customPin);
            }
        }
    }
}
