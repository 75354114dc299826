/*
 * Exposes the stored session as static properties, each read and written through
 * CrossSettings.Current under the property's own name as key. Getters fall back to a default when
 * nothing is stored: an empty string, 0 or DateTime.MinValue. String setters store an empty string
 * in place of null, so a read never returns null. DeleteSession removes the same keys, so a
 * property added here must also be added to its list.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace NorleTro.Helpers
{
    /// <summary>
    /// The stored session. Each value persists through the settings plugin under its own name,
    /// so a restart finds the signed-in member again.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// CrossSettings.Current is resolved again on every access rather than cached in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(nameof(UserName), string.Empty);
            // Setting null and reading it back gives "", the same value as a key that was never
            // stored.
            set => AppSettings.AddOrUpdateValue(nameof(UserName), value ?? string.Empty);
        }

        public static string Password
        {
            get => AppSettings.GetValueOrDefault(nameof(Password), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Password), value ?? string.Empty);
        }

        public static string SessionId
        {
            get => AppSettings.GetValueOrDefault(nameof(SessionId), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(SessionId), value ?? string.Empty);
        }

        public static DateTime SessionDate
        {
            // DateTime.MinValue is what a reader sees when no session date is stored, including
            // after DeleteSession.
            get => AppSettings.GetValueOrDefault(nameof(SessionDate), DateTime.MinValue);
            set => AppSettings.AddOrUpdateValue(nameof(SessionDate), value);
        }

        public static int IdCuenta
        {
            // 0 is returned when no account id is stored.
            get => AppSettings.GetValueOrDefault(nameof(IdCuenta), 0);
            set => AppSettings.AddOrUpdateValue(nameof(IdCuenta), value);
        }

        public static int IdPersonaAutenticada
        {
            get => AppSettings.GetValueOrDefault(nameof(IdPersonaAutenticada), 0);
            set => AppSettings.AddOrUpdateValue(nameof(IdPersonaAutenticada), value);
        }

        public static int IdRol
        {
            get => AppSettings.GetValueOrDefault(nameof(IdRol), 0);
            set => AppSettings.AddOrUpdateValue(nameof(IdRol), value);
        }

        /// <summary>
        /// The whole Authorization header value, "Bearer " and the token; empty when signed out.
        /// </summary>
        public static string jwtToken
        {
            get => AppSettings.GetValueOrDefault(nameof(jwtToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(jwtToken), value ?? string.Empty);
        }

        public static string Email
        {
            get => AppSettings.GetValueOrDefault(nameof(Email), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Email), value ?? string.Empty);
        }

        public static int idCluster
        {
            get => AppSettings.GetValueOrDefault(nameof(idCluster), 0);
            set => AppSettings.AddOrUpdateValue(nameof(idCluster), value);
        }

        /// <summary>
        /// Signs out: every value above is removed.
        /// </summary>
        public static void DeleteSession()
        {
            // Keys are spelled with nameof, so renaming a property changes its key, and values
            // stored under the old name are no longer read. A property missing from this list
            // would survive sign-out.
            foreach (var key in new[] { nameof(UserName), nameof(Password), nameof(SessionId), nameof(SessionDate), nameof(IdCuenta),
                nameof(IdPersonaAutenticada), nameof(IdRol), nameof(jwtToken), nameof(Email), nameof(idCluster) })
            {
                // Once a key is removed, its getter returns the default again.
                AppSettings.Remove(key);
            }
        }
    }
}
