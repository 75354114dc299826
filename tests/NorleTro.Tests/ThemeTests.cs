/*
 * Switches the app through each listed program id and applies its theme, recording which resource
 * set got merged. It also records any expected style key that is missing or is not a Style. The
 * program id is restored to 58 afterwards so later tests keep the Polar theme.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xunit;

namespace NorleTro.Tests
{
    // Every theme App.ApplyTheme names loads, with the keys views take from it.
    public class ThemeTests
    {
        static readonly int[] Programs = { 6, 12, 16, 20, 24, 28, 31, 32, 33, 34, 35, 37, 40, 41, 42, 46, 47, 48, 50, 51, 53, 55, 56, 57, 58, 59, 61, 62, 63, 64, 65, 67, 68, 69, 70, 71, 72 };
        static readonly string[] DynamicKeys = { "SmallBold", "SmallRegular", "MediumBold", "MediumRegular", "SpecialButton" };

        [Fact]
        public void EachProgramsThemeGivesTheKeysViewsTake()
        {
            using var app = AppSession.Start();
            app.Screen.WaitIdle();

            // Everything in the lambda runs through Invoke, and its results come back as one
            // tuple.
            var found = app.Screen.Invoke(() =>
            {
                var missing = new List<string>();
                var themes = new Dictionary<int, string>();
                try
                {
                    foreach (var id in Programs)
                    {
                        // Constants.IdProgram is static, which is why the finally resets it.
                        Constants.IdProgram = id;
                        App.Instance.ApplyTheme();
                        themes[id] = Application.Current.Resources.MergedWith.Name;
                        foreach (var key in DynamicKeys)
                        {
                            // A key counts as present only when it resolves to a Style.
                            if (!Application.Current.Resources.TryGetValue(key, out var value) || !(value is Style))
                            {
                                // An entry reads like "71 Dratafen: SmallBold". Collecting every
                                // miss lets one failure report all the gaps.
                                missing.Add($"{id} {themes[id]}: {key}");
                            }
                        }
                    }
                }
                finally
                {
                    Constants.IdProgram = 58;
                    App.Instance.ApplyTheme();
                }
                return (missing, themes);
            });

            Assert.Empty(found.missing);
            Assert.Equal("Polar", found.themes[58]);
            Assert.Equal("Dratafen", found.themes[71]);
        }
    }
}
