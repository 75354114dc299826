using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    // Jobs 56-61: personal data, delivery addresses and contacts, the profile menu.
    public class ProfileTests : IDisposable
    {
        AppSession app;

        public void Dispose() => app?.Dispose();

        [Fact]
        public void PersonalDataIsEditedAndTheServerHoldsIt()
        {
            OpenMenuItem("Mis datos", "== EditUserData");
            var screen = app.Screen.Text;
            Assert.Contains("[entry Tus nombres] Ana", screen);
            Assert.Contains("[picker País de expedición] Colombia", screen);
            Assert.Contains("[entry Tu número celular] 3001234567", screen);
            Assert.Contains("[picker Talla de camiseta] M", screen);

            app.Screen.Do("type Tus nombres Ana María");
            app.Screen.Do("type Tu número celular 3109876543");
            app.Screen.Do("pick Estado civil 2");
            app.Screen.Do("pick Talla de camiseta 3");
            screen = app.Screen.Do("tap Guardar cambios");

            Assert.Contains("Tus datos se actualizaron correctamente", screen);
            Assert.Contains("[tap SVGUploadSuccess]", screen);
            var ana = Person("ana");
            Assert.Equal("Ana María", (string)ana["Nombres"]);
            Assert.Equal("3109876543", (string)ana["TelefonoMovil"]);
            Assert.Equal(2, (int)ana["IDEstadoCivil"]);
            Assert.Equal("L", (string)ana["DataAdicional"].Single(d => (string)d["VariableValefiel"] == "TallaCamiseta")["Valor"]);
        }

        [Fact]
        public void PersonalDataShowsTheFirstMessageOfTheFormOrTheServer()
        {
            // A country the list lacks leaves the country unpicked; that field has no message of
            // its own, so its placeholder is shown. Each refusal puts the form's message under an
            // empty one (the dynamic fields' message, empty while a fixed field fails).
            OpenMenuItem("Mis datos", "== EditUserData", store => Person(store, "ana")["IDPaisExpedicionIdentificacion"] = 999);
            app.Screen.Do("type Tus nombres Ana 2");
            app.Screen.Do("type Tu número de identificación 12ab");
            Assert.Contains("Ingresa tus nombres, solo letras", Refused());
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("type Tus nombres Ana");
            Assert.Contains("Ingresa tu número de identificación, de 6 a 12 dígitos", Refused());
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("type Tu número de identificación 1010101010");
            Assert.Contains("Selecciona el país de expedición", Refused());
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("pick País de expedición 1");
            app.Screen.Do("type Tu número celular 300123");
            Assert.Contains("Ingresa un celular de 10 dígitos que empiece por 3", Refused());
            app.Screen.Do("tap Cerrar");

            // Another member's e-mail is refused by the server.
            app.Screen.Do("type Tu número celular 3001234567");
            app.Screen.Do("type correo@ejemplo.com " + (string)Person("carlos")["Email"]);
            Assert.Contains("El correo electrónico ya está registrado en el programa", app.Screen.Do("tap Guardar cambios"));
            Assert.Equal("ana@correo.com", (string)Person("ana")["Email"]);
        }

        [Fact]
        public void PendingDataUpdateBlocksBackUntilSaved()
        {
            OpenMenuItem("Mis datos", "== EditUserData", store => Person(store, "ana")["Flags"] = new JObject { ["IDActualizarDatos"] = true });
            Assert.Contains("Debe actualizar los datos", app.Screen.Do("back"));
            app.Screen.Do("tap Aceptar");
            Assert.Contains("== EditUserData", app.Screen.Text);

            Assert.Contains("Tus datos se actualizaron correctamente", app.Screen.Do("tap Guardar cambios"));
            Assert.Null(Person("ana")["Flags"]["IDActualizarDatos"]);
            app.Screen.Do("tap Aceptar");
            Assert.Contains("== ProfilePagev2", app.Screen.Do("back"));
        }

        [Fact]
        public void WithTheCodeAuthorizerTheDataIsSavedOnlyAfterTheCodeIsChecked()
        {
            var output = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                OpenMenuItem("Mis datos", "== EditUserData", store => store.Program(58)["AutorizadorDeCodigoParaActualizarDatos"] = true);
                app.Screen.Do("type Tus apellidos Gómez");
                var screen = app.Screen.Do("tap Guardar cambios");
                Assert.Contains("Te hemos enviado un SMS para que actualices tus datos", screen);
                Assert.Equal("Pérez", (string)Person("ana")["Apellidos"]);

                app.Screen.Do("tap Aceptar");
                app.Screen.WaitFor("== RecoveryCodePage");
                app.Screen.Do("type Código 000000");
                Assert.Contains("El código ingresado no es válido", app.Screen.Do("tap Validar"));
                app.Screen.Do("tap Aceptar");
                Assert.Equal("Pérez", (string)Person("ana")["Apellidos"]);

                var code = Regex.Matches(log.ToString(), @"SMS to 3001234567: your code is (\d{6})").Last().Groups[1].Value;
                app.Screen.Do("type Código " + code);
                Assert.Contains("Tus datos se actualizaron correctamente", app.Screen.Do("tap Validar"));
                Assert.Equal("Gómez", (string)Person("ana")["Apellidos"]);
            }
            finally
            {
                Console.SetOut(output);
            }
        }

        string Refused()
        {
            var screen = app.Screen.Do("tap Guardar cambios");
            Assert.Matches(@"== PopUp_MensajeGenerico ==\s+\[tap SVGError\]\s+\[button Aceptar\]", screen);
            return app.Screen.Do("tap Aceptar");
        }

        void Start(Action<Server.Store> arrange = null)
        {
            app = AppSession.Start("ana", arrange);
        }

        /// <summary>The Perfil tab, then one of its menu items.</summary>
        string OpenMenuItem(string item, string page, Action<Server.Store> arrange = null)
        {
            Start(arrange);
            OpenProfile();
            var screen = app.Screen.Text;
            var index = Regex.Match(screen, @"(\d+)\. " + Regex.Escape(item) + " \\|").Groups[1].Value;
            app.Screen.Do("pick ItemsView " + index);
            screen = app.Screen.WaitFor(page);
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }

        void OpenProfile()
        {
            app.Screen.WaitIdle();
            Thread.Sleep(1000);
            if (app.Screen.Text.Contains("popup PopUp_WebView"))
            {
                app.Screen.Do("tap Aceptar");
            }
            app.Screen.Invoke(() =>
            {
                var navigation = (Prism.Navigation.INavigationService)typeof(Prism.PrismApplicationBase)
                    .GetProperty("NavigationService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(app.Screen.App);
                return navigation.NavigateAsync("ProfilePagev2");
            }).Wait();
            app.Screen.WaitFor("Cerrar sesión");
            app.Screen.WaitIdle();
        }

        JObject Person(string userName)
        {
            lock (app.Store.Gate)
            {
                return (JObject)Person(app.Store, userName).DeepClone();
            }
        }

        static JObject Person(Server.Store store, string userName) => store.List("people").OfType<JObject>().Single(p => (string)p["UserName"] == userName);
    }
}
