using System.Linq;
using Newtonsoft.Json.Linq;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace NorleTro.Tests
{
    // Jobs 6-19: signing in (password, social, one-time code), registration, password recovery,
    // terms and forced password change, sign-out.
    public class SessionTests
    {
        static string OpenLogin(AppSession app)
        {
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Iniciar sesión");
            return app.Screen.WaitFor("== LoginPage");
        }

        static string LogIn(AppSession app, string user, string password)
        {
            app.Screen.Do("type Usuario " + user);
            app.Screen.Do("type Contraseña " + password);
            return app.Screen.Do("tap Iniciar sesión");
        }

        /// <summary>The last code the server sent to that phone or e-mail.</summary>
        static string CodeSentTo(AppSession app, string to)
        {
            lock (app.Store.Gate)
            {
                return (string)app.Store.List("outbox").Last(m => (string)m["To"] == to)["Code"];
            }
        }

        static JObject Person(AppSession app, string user)
        {
            lock (app.Store.Gate)
            {
                return app.Store.List("people").OfType<JObject>().Single(p => (string)p["UserName"] == user);
            }
        }

        static T ViewModel<T>(AppSession app) => app.Screen.Invoke(() => (T)app.Screen.Page.BindingContext);

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndStaysOnLogin()
        {
            using var app = AppSession.Start();
            OpenLogin(app);

            var screen = LogIn(app, "ana", "Clave999");
            Assert.Contains("Usuario o contraseña incorrectos", app.Screen.WaitFor("== PopUp_MensajeGenerico"));

            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("== LoginPage", screen);
            Assert.Contains("Usuario no válido", screen);
            Assert.Contains("Contraseña incorrecta", screen);
            Assert.True(string.IsNullOrEmpty(Helpers.Settings.UserName));
        }

        [Fact]
        public void EmptyFieldsTurnRedWithoutSigningIn()
        {
            using var app = AppSession.Start();
            OpenLogin(app);

            app.Screen.Do("tap Iniciar sesión");
            var vm = ViewModel<LoginPageViewModel>(app);
            Assert.True(vm.IsInvalidUserName);
            Assert.Equal(Constants.ErrorEntryColor, vm.ColorEntryUser);
            Assert.False(vm.IsInvalidPassword);

            app.Screen.Do("type Usuario ana");
            var screen = app.Screen.Do("tap Iniciar sesión");
            Assert.True(vm.IsInvalidPassword);
            Assert.Equal(Constants.ErrorEntryColor, vm.ColorEntryPass);
            Assert.Contains("== LoginPage", screen);
            Assert.DoesNotContain("PopUp_MensajeGenerico", screen);
        }

        [Fact]
        public void AfterThreeFailuresTheCaptchaMustBeSolved()
        {
            using var app = AppSession.Start();
            OpenLogin(app);
            for (var i = 0; i < 3; i++)
            {
                LogIn(app, "ana", "Clave999");
                app.Screen.WaitFor("Usuario o contraseña incorrectos");
                app.Screen.Do("tap Aceptar");
            }

            // Even the right password is not sent until the digit sum is typed.
            LogIn(app, "ana", "Clave123");
            Assert.Contains("Por favor resuelva el ReCaptcha", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");
            Assert.Contains("== LoginPage", app.Screen.Text);
        }

        [Fact]
        public void GoogleAndFacebookComeBackNotAuthenticated()
        {
            using var app = AppSession.Start();
            OpenLogin(app);

            foreach (var provider in new[] { "Google", "Facebook" })
            {
                var screen = app.Screen.Do("tap " + provider);
                Assert.Contains("== LoginPage", screen);
                Assert.DoesNotContain("PopUp_", screen);
            }
            Assert.True(string.IsNullOrEmpty(Helpers.Settings.UserName));
        }

        [Fact]
        public void OneTimeCodeNeedsATenDigitPhoneAndTheCodeSent()
        {
            using var app = AppSession.Start();
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Ingresar con código");
            app.Screen.WaitFor("== LoginCodePage");

            app.Screen.Do("type entry 300123456");
            Assert.Contains("Por favor ingrese un número celular", app.Screen.Do("tap Enviar"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type entry 3001234567");
            Assert.Contains("Te hemos enviado un SMS", app.Screen.Do("tap Enviar"));
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("== RecoveryCodePage");

            var code = CodeSentTo(app, "3001234567");
            app.Screen.Do("type Código " + (code == "000000" ? "111111" : "000000"));
            app.Screen.Do("tap Validar");
            Assert.Contains("El código ingresado no es válido", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
        }

        [Fact]
        public void NewPasswordMustBeLongEnoughAndConfirmed()
        {
            using var app = AppSession.Start();
            OpenLogin(app);
            app.Screen.Do("tap ¿Olvidaste tu contraseña?");
            app.Screen.Do("type Usuario / Correo electrónico ana");
            app.Screen.Do("tap Enviar mail");
            Assert.Contains("Te hemos enviado un Email", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Código 000000x");
            Assert.Contains("El código ingresado no es válido", app.Screen.Do("tap Validar"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Código " + CodeSentTo(app, "ana@correo.com"));
            app.Screen.Do("tap Validar");
            app.Screen.WaitFor("== CreatePasswordPage");

            app.Screen.Do("type Contraseña nueva Corta");
            app.Screen.Do("type Confirmar contraseña Corta");
            var screen = app.Screen.Do("tap Aceptar");
            Assert.DoesNotContain("PopUp_", screen);
            Assert.True(ViewModel<CreatePasswordPageViewModel>(app).IsInvalidPassword);

            app.Screen.Do("type Contraseña nueva Nueva123");
            app.Screen.Do("type Confirmar contraseña Nueva124");
            Assert.Contains("Las claves no coinciden", app.Screen.Do("tap Aceptar"));
            Assert.Equal("Clave123", (string)Person(app, "ana")["Password"]);
        }
    }
}
