// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): the Android platform the heads stand for,
// and a device id made once and kept in NorleTro/device-id beside the settings.
using System;
using System.IO;
using Plugin.DeviceInfo.Abstractions;
using Plugin.Settings;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        public Platform Platform => Platform.Android;

        public string Id
        {
            get
            {
                var file = Path.Combine(AppData.Folder, "device-id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(AppData.Folder);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file);
            }
        }
    }
}
