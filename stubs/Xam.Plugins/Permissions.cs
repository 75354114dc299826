// Stand-in for Plugin.Permissions: every permission is granted, no rationale is needed, and opening
// the app's settings prints a line on standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Location,
        Microphone,
        Photos,
        Storage
    }

    // Numbered as Xamarin.Essentials.PermissionStatus: the app casts one to the other by value.
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Granted = 3
    }
}

namespace Plugin.Permissions
{
    /// <summary>
    /// Empty here, unlike Plugin.Permissions, whose BasePermission has its own check and request
    /// methods; these classes serve only as type arguments to the implementation's generic calls.
    /// </summary>
    public abstract class BasePermission
    {
    }

    public class CalendarPermission : BasePermission
    {
    }

    public class CameraPermission : BasePermission
    {
    }

    public class LocationPermission : BasePermission
    {
    }

    public class MediaLibraryPermission : BasePermission
    {
    }

    public class MicrophonePermission : BasePermission
    {
    }

    public class PhotosPermission : BasePermission
    {
    }

    public class StoragePermission : BasePermission
    {
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public bool OpenAppSettings()
        {
            Console.WriteLine($"[settings] {Assembly.GetEntryAssembly().GetName().Name}");
            return true;
        }
    }
}
