/*
 * Decides whether the app can get a location fix, asking for location permission when needed.
 * validateEnableLocation tries a quick Android fix first and otherwise falls back to validateGPS,
 * which gets permission through GPSPermissions and RequestAsync_Fixed and then polls for a last
 * known location. PeticionPermisosGps is a separate entry that runs the app's own permission
 * routine and reports the plugin's location status.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Permissions = Xamarin.Essentials.Permissions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
namespace NorleTro.Util {
    public interface PermissionLocation {
        public static async Task<bool> validateEnableLocation() {
            try {
                if (Device.RuntimePlatform == "Android") {
                    var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                    var locTask = Geolocation.GetLocationAsync(request);
                    // Whichever finishes first wins: the fix gets 7 seconds even though its own
                    // request timeout is 10, and a slower fix is left running.
                    await Task.WhenAny(locTask, Task.Delay(7000));
                    // IsCompleted is also true for a faulted task; then Result throws, as does a
                    // null loc, and the catch below falls back to validateGPS.
                    if (locTask.IsCompleted) {
                        var loc = locTask.Result;
                        System.Console.WriteLine($"Latitude: {loc.Latitude}, Longitude: {loc.Longitude}, Altitude: {loc.Altitude}");
                        return true;
                    }
                }
                return await validateGPS();
            } catch (Exception ex) {
                return await validateGPS();
            }
        }
        private static async Task<bool> validateGPS() {
            try {
                if (await GPSPermissions()) {
                    Location location = null;
                    int flagcount = 0;
                    try {
                        var statusLocation = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
                        // Only on iOS does a Denied status end the check early; a failure while
                        // checking is swallowed and the polling still runs.
                        if (Xamarin.Forms.Device.RuntimePlatform == "iOS" && statusLocation == PermissionStatus.Denied) {
                            return false;
                        }
                    } catch (Exception) { }
                    // Up to five rounds: each waits on a fresh 3-second location request, discards
                    // its result and reads the last known location instead, so with no fix the
                    // loop ends after the fifth null.
                    while (location == null) {
                        await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, new TimeSpan(0, 0, 3)));
                        location = await Geolocation.GetLastKnownLocationAsync();
                        if (location != null) {
                            System.Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");
                            return true;
                        } else {
                            flagcount += 1;
                            if (flagcount == 5) {
                                break;
                            }
                        }
                    }
                }
                return false;
            } catch (FeatureNotSupportedException) {
                return false;
            } catch (FeatureNotEnabledException) {
                return false;
            } catch (Xamarin.Essentials.PermissionException) {
                return false;
            } catch (Exception) {
                return false;
            }
        }
        private static async Task<bool> GPSPermissions() {
            // A request is made only when both the plugin and Xamarin.Essentials report location
            // as not granted; any answer other than Denied is taken as success.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>() != PermissionStatus.Granted) {
                if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() != Xamarin.Essentials.PermissionStatus.Granted) {
                    var status = await RequestAsync_Fixed<Permissions.LocationWhenInUse>();
                    return status != PermissionStatus.Denied;
                }
            }
            return true;
        }
        public static async Task<PermissionStatus> RequestAsync_Fixed<TPermission>() where TPermission : Xamarin.Essentials.Permissions.BasePermission, new() {
            // On iOS 14 and later the request is started without awaiting and the status is polled
            // every 200 ms until it leaves Unknown, e.g. three polls while the prompt is open add
            // about 600 ms.
            if (Device.RuntimePlatform == "iOS" && Xamarin.Essentials.DeviceInfo.Version.Major >= 14) {
                Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
                var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();
                while (status == Xamarin.Essentials.PermissionStatus.Unknown) {
                    await Task.Delay(200);
                    status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();
                }
                // Maps between the two PermissionStatus enums by member name, since their
                // underlying values differ.
                return Enum.TryParse<PermissionStatus>(status.ToString(), out var mapped) ? mapped : PermissionStatus.Unknown;
            } else {
                // Elsewhere the plugin's LocationPermission is requested, whatever TPermission is.
                return await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
            }
        }
        public static async Task<bool> PeticionPermisosGps() {
            await App.ValidacionPermisos(App.PermisosGps);
            // Only a granted status returns true; every other path returns false, whatever
            // ShouldShowRequestPermissionRationaleAsync reports.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>() == PermissionStatus.Granted) {
                return true;
            } else {
                bool shouldShow = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);
                if (shouldShow == false) {
                    return false;
                }
            }
            return false;
        }
    }
}
