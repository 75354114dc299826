// Stand-in for Plugin.Geolocator (Xam.Plugin.Geolocator): the position in the setting
// NORLETRO_POSITION ("lat,lon"), else none (null; every caller catches the failure that follows).
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        // The setting gives no altitude.
        public double Altitude { get; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation
    {
        /// <summary>
        /// The timeout is ignored here, unlike the plugin, which waits at most that long for a fix;
        /// this stub answers at once.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan timeout)
        {
            var parts = Environment.GetEnvironmentVariable("NORLETRO_POSITION")?.Split(',');
            if (parts == null || parts.Length != 2)
            {
                return Task.FromResult<Position>(null);
            }
            return Task.FromResult(new Position(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture)));
        }
    }
}
