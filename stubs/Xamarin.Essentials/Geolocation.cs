// Stand-in for Xamarin.Essentials' Geolocation: the position in the setting NORLETRO_POSITION
// ("lat,lon"), else none (null, as when the device has no fix).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Medium
    }

    public class GeolocationRequest
    {
        // A position is there or not at once, so neither accuracy nor timeout matters here.
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        // The setting gives no altitude.
        public double? Altitude { get; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            return GetLastKnownLocationAsync();
        }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            var parts = Environment.GetEnvironmentVariable("NORLETRO_POSITION")?.Split(',');
            if (parts == null || parts.Length != 2)
            {
                return Task.FromResult<Location>(null);
            }
            return Task.FromResult(new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture)));
        }
    }
}
