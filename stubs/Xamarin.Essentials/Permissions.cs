// Stand-in for Xamarin.Essentials' Permissions: every permission is granted. Also the exceptions
// the callers catch (nothing here throws them).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Granted = 3
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        /// <summary>
        /// Both methods here return Granted at once, unlike Xamarin.Essentials, which checks or
        /// asks the device for the permission.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
