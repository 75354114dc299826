// Stand-in for Plugin.Settings (Xam.Plugins.Settings): a key/value store that survives a restart,
// kept as JSON in NorleTro/<app>/settings.json under the user's local application data folder (on
// Linux $XDG_DATA_HOME, else ~/.local/share), one per app as on a phone (<app> is the running
// program: each head keeps its own); read on each get, written on each set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string, int and DateTime overloads, with no file-name argument, where Plugin.Settings'
    /// ISettings also has bool, long, double, decimal, Guid and other overloads.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, DateTime value);

        void Remove(string key);

        void Clear();
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    // The app's data folder, shared with the device id of Plugin.DeviceInfo.
    internal static class AppData
    {
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "NorleTro");
    }

    internal sealed class SettingsImplementation : ISettings
    {
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(AppData.Folder, System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "app", "settings.json");

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Read().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            // Every value is stored as text, so a key written as a non-numeric string reads back
            // here as the default rather than failing.
            return int.TryParse(GetValueOrDefault(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            return DateTime.TryParse(GetValueOrDefault(key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            Change(values => values[key] = value);
            return true;
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return AddOrUpdateValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, DateTime value)
        {
            return AddOrUpdateValue(key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        public void Remove(string key)
        {
            Change(values => values.Remove(key));
        }

        public void Clear()
        {
            Change(values => values.Clear());
        }

        private static Dictionary<string, string> Read()
        {
            lock (Gate)
            {
                return File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
            }
        }

        private static void Change(Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var values = Read();
                change(values);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }
}
