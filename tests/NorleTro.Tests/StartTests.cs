/*
 * Starts the app under test through AppSession, drives its screen by tapping and typing, and
 * checks which start-up page appears for different program 58 settings stored before launch. Each
 * test sets program 58 flags in the store through the arrange callback, waits for a marker in the
 * screen text, then taps through. Some tests restart the same session to check that a once-only
 * screen stays dismissed. The last test runs the Dratafen head as its own process, feeds it every
 * command on standard input, and splits its output into one screen per command.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using NorleTro.Server;
using Xunit;

namespace NorleTro.Tests
{
    // The app starts as the Polar head starts it and picks its first page.
    public class StartTests
    {
        /// <summary>
        /// Writes the value as a JSON token under the flag in the store's entry for program 58, the
        /// program the Polar head starts.
        /// </summary>
        static void Program58(Store store, string flag, object value) => store.Program(58)[flag] = JToken.FromObject(value);

        [Fact]
        public void WelcomeScreenOffersTheProgramsWaysIn()
        {
            using var app = AppSession.Start();
            // The privacy popup is waited for first, so the options behind it are already in the
            // returned screen text.
            var screen = app.Screen.WaitFor("== popup PopUp_WebView");

            Assert.Contains("== PageSwich", screen);
            Assert.Contains("[button Iniciar sesión]", screen);
            Assert.Contains("[button Ingresar con código]", screen);
            Assert.Contains("[button Registrarme]", screen);

            // On first use the privacy policy is shown once, over the options.
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Iniciar sesión");
            app.Screen.WaitFor("== LoginPage");

            // The assertion below expects the policy acceptance to survive a restart of the same
            // session.
            app.Restart();
            Assert.DoesNotContain("PopUp_WebView", app.Screen.WaitFor("== PageSwich"));
        }

        [Fact]
        public void WelcomeScreenHidesWhatTheProgramDoesNotAllow()
        {
            // The arrange callback edits the store before the app starts, so the welcome screen
            // reads the flags on its first load.
            using var app = AppSession.Start(arrange: store =>
            {
                Program58(store, "PermiteLoginConCodigo", false);
                Program58(store, "PermiteRegistroPlataforma", false);
            });
            var screen = app.Screen.WaitFor("== PageSwich");

            Assert.Contains("[button Iniciar sesión]", screen);
            Assert.DoesNotContain("Ingresar con código", screen);
            Assert.DoesNotContain("Registrarme", screen);
        }

        [Fact]
        public void OnboardingShowsOnceBeforeTheWelcomeScreen()
        {
            using var app = AppSession.Start(arrange: store =>
            {
                Program58(store, "MostrarOnboarding", true);
                // One onboarding slide, so its title is the text the wizard should show.
                store.Program(58)["OnBoarding"] = JArray.Parse("[{\"Orden\":1,\"ImagenUrl\":\"a.svg\",\"Titulo\":\"Gana puntos\",\"SubTitulo\":\"Con cada compra.\"}]");
            });

            Assert.Contains("Gana puntos", app.Screen.WaitFor("== WizardOnboarding"));
            app.Screen.Do("tap Saltar");
            app.Screen.WaitFor("== PageSwich");

            app.Restart();
            Assert.DoesNotContain("WizardOnboarding", app.Screen.WaitFor("== PageSwich"));
        }

        [Fact]
        public void ClosedProgramShowsItsNotice()
        {
            using var app = AppSession.Start(arrange: store => Program58(store, "AppEsCerrada", true));

            var screen = app.Screen.WaitFor("== WarningPage");
            Assert.Contains("El programa Polar se encuentra cerrado.", screen);
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== LoginPage");
        }

        [Fact]
        public void OfflineStartShowsTheNoConnectionScreen()
        {
            // Environment variables are process-wide, so the finally below clears this one even
            // when a wait or assertion throws, keeping later tests from starting offline.
            Environment.SetEnvironmentVariable("NORLETRO_OFFLINE", "1");
            try
            {
                using var app = AppSession.Start();
                app.Screen.WaitFor("== NoInternetConnection");

                app.Screen.Do("tap Validar conexión");
                app.Screen.WaitFor("Sin conexión a internet.");

                // Cleared before the second check so that check can reach the login page.
                Environment.SetEnvironmentVariable("NORLETRO_OFFLINE", null);
                app.Screen.Do("tap Aceptar");
                app.Screen.Do("tap Validar conexión");
                app.Screen.WaitFor("== LoginPage");
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORLETRO_OFFLINE", null);
            }
        }
    
        [Fact]
        public void DratafenHeadStartsProgram71ClosedAndOutdatedAndLetsItsMemberIn()
        {
            var root = AppContext.BaseDirectory;
            // Walks up from the output folder until the solution file is found, and Path.Combine
            // throws once the root is passed. Trimming the trailing slash makes GetDirectoryName
            // go up a level, e.g. "/x/tests/bin/" becomes "/x/tests".
            while (!File.Exists(Path.Combine(root, "NorleTro.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            var head = new ProcessStartInfo("dotnet", Path.Combine(root, "Dratafen.Droid/bin/Debug/net10.0/DratafenDroid.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            head.Environment["NORLETRO_API_URL"] = AppSession.ResetServer();
            // A fresh data folder per run means no saved state, so onboarding and the notices
            // appear as on a first launch.
            head.Environment["XDG_DATA_HOME"] = Path.Combine(Path.GetTempPath(), "norletro-test-" + Guid.NewGuid().ToString("N"));
            using var process = Process.Start(head);
            // Every command is written before any output is read, and the head consumes them from
            // standard input in this order.
            var commands = new[] { "tap Saltar", "tap Cancelar", "tap Continuar", "type Usuario luis", "type Contraseña Clave789", "tap Iniciar sesión", "quit" };
            foreach (var command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
            // The screen after each command (the screen echoes each one as "> command").
            var screens = Regex.Split(process.StandardOutput.ReadToEnd().Replace("\r", ""), "\n> (?:" + string.Join("|", commands.Select(Regex.Escape)) + ")\n");
            process.WaitForExit(60000);

            // Program 71 shows its onboarding before the welcome screen.
            Assert.Contains("== WizardOnboarding", screens[0]);
            Assert.Contains("Acumula puntos", screens[0]);
            // The program is closed, and the store has a newer version (1.0.0) than the head's (0.9.0).
            Assert.Contains("== WarningPage ==", screens[1]);
            Assert.Contains("El programa Dratafen se encuentra cerrado.", screens[1]);
            Assert.Contains("== popup PopUp_ActualizarVersion ==", screens[1]);
            Assert.Contains("Hay una nueva versión de Dratafen en la tienda.", screens[1]);
            Assert.Contains("== LoginPage", screens[3]);
            Assert.Contains("== MainPage_HomeBeneficios: Inicio ==", screens[6]);
            Assert.Contains("12,000", screens[6]);
        }
    }
}
