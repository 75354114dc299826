/*
 * Checks camera, storage and photos permissions through the Permissions plugin, asks for all of
 * them when any is missing, and reports whether the user's answers allow media use.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
namespace NorleTro.Util {
    public interface PermissionCameraStoragePhoto {
        /// <summary>
        /// Static member on an interface, called as
        /// PermissionCameraStoragePhoto.validateEnableCameraStoragePhotos(); the interface has
        /// nothing to implement.
        /// </summary>
        public static async Task<bool> validateEnableCameraStoragePhotos() {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>();
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();
            var photoStatus = await CrossPermissions.Current.CheckPermissionStatusAsync<PhotosPermission>();
            // If any one of the three is not granted, all three are requested in order, even those
            // already granted.
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted || photoStatus != PermissionStatus.Granted) {
                var resultsCamera = await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                var resultsStorage = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                var resultsphotos = await CrossPermissions.Current.RequestPermissionAsync<PhotosPermission>();
                if (Xamarin.Forms.Device.RuntimePlatform != "iOS") {
                    // Off iOS, media library access is also checked; if it is already granted only
                    // the three request results decide.
                    if (await CrossPermissions.Current.CheckPermissionStatusAsync<MediaLibraryPermission>() != PermissionStatus.Granted) {
                        var results = await CrossPermissions.Current.RequestPermissionAsync<MediaLibraryPermission>();
                        // Success means not Denied, so any other status, such as Unknown, counts
                        // as allowed.
                        return (resultsCamera != PermissionStatus.Denied && resultsStorage != PermissionStatus.Denied && resultsphotos != PermissionStatus.Denied && results != PermissionStatus.Denied);
                    }
                    return (resultsCamera != PermissionStatus.Denied && resultsStorage != PermissionStatus.Denied && resultsphotos != PermissionStatus.Denied);
                } else {
                    return (resultsCamera != PermissionStatus.Denied && resultsStorage != PermissionStatus.Denied && resultsphotos != PermissionStatus.Denied);
                }
            }
            // When all three were already granted no request is made and the result is true.
            return true;
        }
    }
}
