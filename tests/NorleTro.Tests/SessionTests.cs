/*
 * UI tests that drive the app through text commands on a simulated screen ("tap", "type", "pick",
 * "answer", "back") against an in-process server whose data store the tests read and arrange
 * directly. Most tests start a fresh session, dismiss the web-view popup shown at launch, and walk
 * one sign-in, registration, recovery or sign-out flow. They then check three things: the visible
 * screen text, the static app settings and the server records. Reads of the store take its Gate
 * lock, because the server thread writes to the same lists while the UI runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using NorleTro.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace NorleTro.Tests
{
    // Signing in (password, social, one-time code), registration, password recovery,
    // terms and forced password change, sign-out.
    public class SessionTests
    {
        /// <summary>
        /// Gets from launch to the login page: the web-view popup must be accepted before the
        /// welcome screen's buttons can be tapped. It returns the login page's screen text.
        /// </summary>
        static string OpenLogin(AppSession app)
        {
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Iniciar sesión");
            return app.Screen.WaitFor("== LoginPage");
        }

        /// <summary>
        /// Fills both fields and taps the button, but only returns the screen text right after the
        /// tap. Callers wait for the outcome themselves, since the server reply arrives
        /// asynchronously.
        /// </summary>
        static string LogIn(AppSession app, string user, string password)
        {
            app.Screen.Do("type Usuario " + user);
            app.Screen.Do("type Contraseña " + password);
            return app.Screen.Do("tap Iniciar sesión");
        }

        /// <summary>The last code the server sent to that phone or e-mail.</summary>
        internal static string CodeSentTo(AppSession app, string to)
        {
            // The server appends to the outbox on its own thread, so the read holds the store's
            // gate. Last picks the newest message to that address, so a resent code wins over
            // older ones; it throws if nothing was ever sent there.
            lock (app.Store.Gate)
            {
                return (string)app.Store.List("outbox").Last(m => (string)m["To"] == to)["Code"];
            }
        }

        static JObject Person(AppSession app, string user)
        {
            lock (app.Store.Gate)
            {
                // Single throws when the user name matches no record or more than one, so a test
                // fails loudly instead of checking the wrong member.
                return app.Store.List("people").OfType<JObject>().Single(p => (string)p["UserName"] == user);
            }
        }

        /// <summary>Arrange: the member's own flags, which the server merges into the program.</summary>
        static System.Action<Server.Store> Flags(string user, string flags) => store =>
            store.List("people").OfType<JObject>().Single(p => (string)p["UserName"] == user)["Flags"] = JObject.Parse(flags);

        /// <summary>
        /// Allows 20 seconds because reaching home waits on the sign-in round trip and the home
        /// page's own data loads.
        /// </summary>
        static string Home(AppSession app) => app.Screen.WaitFor("== MainPage", System.TimeSpan.FromSeconds(20));

        static bool SignedInOnServer(AppSession app)
        {
            lock (app.Store.Gate)
            {
                // Looks up the server session for the token the app saved and compares its account
                // with the app's stored account. With no session the null-conditional yields null,
                // and the lifted comparison is false.
                return app.Store.SessionOf(Helpers.Settings.jwtToken)?.IdCuenta == Helpers.Settings.IdCuenta;
            }
        }

        /// <summary>
        /// The binding context is read on the UI thread through Invoke; the cast throws if the
        /// current page's view model is of another type.
        /// </summary>
        static T ViewModel<T>(AppSession app) => app.Screen.Invoke(() => (T)app.Screen.Page.BindingContext);

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndStaysOnLogin()
        {
            using var app = AppSession.Start();
            OpenLogin(app);

            var screen = LogIn(app, "ana", "Clave999");
            Assert.Contains("Usuario o contraseña incorrectos", app.Screen.WaitFor("== PopUp_MensajeGenerico"));

            // Once the server's message is dismissed, the login page marks both fields as wrong,
            // and nothing is saved as the signed-in user.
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

            // With both fields empty, only the user field is flagged, and the password flag stays
            // off. The password is checked only after a user name is present, as the second tap
            // shows.
            app.Screen.Do("tap Iniciar sesión");
            var vm = ViewModel<LoginPageViewModel>(app);
            Assert.True(vm.IsInvalidUserName);
            Assert.Equal(Constants.ErrorEntryColor, vm.ColorEntryUser);
            Assert.False(vm.IsInvalidPassword);

            app.Screen.Do("type Usuario ana");
            var screen = app.Screen.Do("tap Iniciar sesión");
            Assert.True(vm.IsInvalidPassword);
            Assert.Equal(Constants.ErrorEntryColor, vm.ColorEntryPass);
            // No generic message popup appears, so the empty password is refused locally without a
            // server reply.
            Assert.Contains("== LoginPage", screen);
            Assert.DoesNotContain("PopUp_MensajeGenerico", screen);
        }

        [Fact]
        public void AfterThreeFailuresTheCaptchaMustBeSolved()
        {
            using var app = AppSession.Start();
            OpenLogin(app);
            // Three failed attempts in a row switch the login page into captcha mode; each one's
            // message is dismissed so the next attempt starts from the login page.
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

            // The digits are pictures the app carries.
            var digits = app.Screen.Invoke(() => ImageSources(app.Screen.Page).ToList()).Select(source => Regex.Match(source, @"^resource://(NorleTro\.Images\.RecaptchaNum_(\d)\.png)$")).ToList();
            // The captcha shows exactly two digit images, found by walking the page tree and
            // matching their resource URIs.
            Assert.Equal(2, digits.Count(d => d.Success));
            foreach (var digit in digits)
            {
                // Each picture must exist as an embedded resource of the app assembly and decode
                // as a bitmap, so the digits are really drawn on screen.
                using var stream = typeof(App).Assembly.GetManifestResourceStream(digit.Groups[1].Value);
                Assert.NotNull(stream);
                Assert.NotNull(SkiaSharp.SKBitmap.Decode(stream));
            }
            // The answer is the sum of the two digits read from the resource names. For example,
            // images for 3 and 4 make the test type 7 before signing in again.
            app.Screen.Do("type Resultado " + digits.Sum(d => int.Parse(d.Groups[2].Value)));
            LogIn(app, "ana", "Clave123");
            Home(app);
        }

        /// <summary>
        /// Collects the URI of every Image whose source is a UriImageSource, depth first through
        /// the logical children, so images nested in layouts are found too.
        /// </summary>
        static IEnumerable<string> ImageSources(Element element) =>
            (element is Image { Source: UriImageSource source } ? new[] { source.Uri.OriginalString } : Enumerable.Empty<string>())
            .Concat(((IElementController)element).LogicalChildren.SelectMany(ImageSources));

        [Fact]
        public void GoogleAndFacebookComeBackNotAuthenticated()
        {
            using var app = AppSession.Start();
            OpenLogin(app);

            foreach (var provider in new[] { "Google", "Facebook" })
            {
                // Each provider returns to the login page with no popup and without storing a
                // user, so both come back unauthenticated.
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

            // Nine digits are refused; the next attempt with ten digits is accepted, sends an SMS
            // and leads to the code page.
            app.Screen.Do("type entry 300123456");
            Assert.Contains("Por favor ingrese un número celular", app.Screen.Do("tap Enviar"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type entry 3001234567");
            Assert.Contains("Te hemos enviado un SMS", app.Screen.Do("tap Enviar"));
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("== RecoveryCodePage");

            var code = CodeSentTo(app, "3001234567");
            // Picks a code that is certainly wrong: if the real code is 000000 it types 111111,
            // otherwise 000000.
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
            // Seven characters with a letter are refused before the real code from the outbox is
            // entered.
            app.Screen.Do("type Código 000000x");
            Assert.Contains("El código ingresado no es válido", app.Screen.Do("tap Validar"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Código " + CodeSentTo(app, "ana@correo.com"));
            app.Screen.Do("tap Validar");
            app.Screen.WaitFor("== CreatePasswordPage");

            // A short password only flags the field, with no popup. A mismatched confirmation
            // shows a message, and the server keeps the old password in both cases.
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

        [Fact]
        public void MemberLogsInAndSeesTheBalanceTheServerHolds()
        {
            // The arrange step sets account 1001's balance before launch; home must show it with a
            // group separator, 31500 as "31,500".
            using var app = AppSession.Start(arrange: store => store.Account(1001)["SaldoPuntos"] = 31500);
            OpenLogin(app);

            LogIn(app, "ana", "Clave123");
            Assert.Contains("31,500", Home(app));
            Assert.Equal("ana", Helpers.Settings.UserName);
            Assert.Equal(1001, Helpers.Settings.IdCuenta);
            // Sign-in must fill the local settings and also leave a live server session for the
            // saved token.
            Assert.True(SignedInOnServer(app));
        }

        [Fact]
        public void OneTimeCodeFromTheServerLogsIn()
        {
            using var app = AppSession.Start();
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Ingresar con código");
            app.Screen.Do("type entry 3001234567");
            app.Screen.Do("tap Enviar");
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("== RecoveryCodePage");

            // The code read from the outbox signs the phone's owner in directly, and home shows
            // the seeded balance.
            app.Screen.Do("type Código " + CodeSentTo(app, "3001234567"));
            app.Screen.Do("tap Validar");
            Assert.Contains("25,000", Home(app));
            Assert.Equal("ana", Helpers.Settings.UserName);
            Assert.True(SignedInOnServer(app));
        }

        static void StartRegistration(AppSession app)
        {
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Registrarme");
            // The first registration step is identified by its identification-type picker, not by
            // a page name.
            app.Screen.WaitFor("[picker Selecciona el tipo de identificación]");
        }

        /// <summary>
        /// Fills the second registration step with fixed names and phone, then ticks the terms box;
        /// only e-mail and the two passwords vary per test.
        /// </summary>
        static void FillAccountData(AppSession app, string email, string password, string confirmation)
        {
            app.Screen.Do("type Tus nombres Marta");
            app.Screen.Do("type Tus apellidos Rojas");
            app.Screen.Do("type correo@ejemplo.com " + email);
            app.Screen.Do("type Contraseña " + password);
            app.Screen.Do("type Confirmar contraseña " + confirmation);
            app.Screen.Do("type Celular de 10 dígitos 3005556677");
            app.Screen.Do("tap Acepto términos");
        }

        [Fact]
        public void NewMemberRegistersInTwoStepsAndIsSignedIn()
        {
            using var app = AppSession.Start();
            StartRegistration(app);
            // Chooses item 1 of the identification types, then continues to the account page.
            app.Screen.Do("pick Selecciona el tipo de identificación 1");
            app.Screen.Do("type Número de identificación 4040404040");
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== RegisterPage");

            FillAccountData(app, "marta@correo.com", "Marta1234", "Marta1234");
            app.Screen.Do("tap Registrarme");
            Home(app);

            // The new member is looked up by e-mail, which the server uses as the user name. The
            // record must carry both the identification number from step one and the phone from
            // step two.
            var marta = Person(app, "marta@correo.com");
            Assert.Equal("4040404040", (string)marta["NumeroIdentificacion"]);
            Assert.Equal("3005556677", (string)marta["TelefonoMovil"]);
            Assert.Equal("marta@correo.com", Helpers.Settings.UserName);
            Assert.Equal("Marta1234", Helpers.Settings.Password);
            // The app keeps the account id the server assigned, and also the password typed at
            // registration.
            Assert.Equal((int)marta["IDCuenta"], Helpers.Settings.IdCuenta);
            Assert.True(SignedInOnServer(app));
        }

        [Fact]
        public void RegistrationChecksTheFormAndTheServerRefusesATakenEmail()
        {
            using var app = AppSession.Start();
            StartRegistration(app);
            // With no type chosen and a number holding letters, both problems are reported in one
            // message, joined by " / ".
            app.Screen.Do("type Número de identificación 12ab");
            var screen = app.Screen.Do("tap Continuar");
            Assert.Contains("-Ingresa tu número de identificación, solo números (6 a 12) / -Selecciona el tipo de identificación", screen);
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("pick Selecciona el tipo de identificación 1");
            app.Screen.Do("type Número de identificación 5050505050");
            app.Screen.Do("type Código de invitación AB-1");
            Assert.Contains("-El código de invitación solo lleva letras y números", app.Screen.Do("tap Continuar"));
            app.Screen.Do("tap Aceptar");
            // Typing with no value clears the invitation field, so the optional code no longer
            // blocks the first step.
            app.Screen.Do("type Código de invitación");
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== RegisterPage");

            // A taken e-mail plus a mismatched confirmation: the local check fires first, so the
            // server's refusal is seen only after the confirmation is corrected.
            FillAccountData(app, "ana@correo.com", "Marta1234", "Marta9999");
            Assert.Contains("Las contraseñas no son iguales", app.Screen.Do("tap Registrarme"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type Confirmar contraseña Marta1234");
            app.Screen.Do("tap Registrarme");
            Assert.Contains("El usuario ya se encuentra registrado", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            // The server refused the member, so no record with the new identification number is
            // stored.
            Assert.Empty(app.Store.Where("people", "NumeroIdentificacion", "5050505050"));
        }

        /// <summary>
        /// Runs a whole recovery from the login page to home, by e-mail or SMS. The code is read
        /// from the outbox at the given address, and the new password is always Nueva123.
        /// </summary>
        static void RecoverBy(AppSession app, string way, string sentTo)
        {
            OpenLogin(app);
            app.Screen.Do("tap ¿Olvidaste tu contraseña?");
            app.Screen.Do("type Usuario / Correo electrónico ana");
            app.Screen.Do("tap " + way);
            // The SMS route first shows a page with the masked phone, only its last four digits
            // visible, which must be accepted before the sent message appears.
            if (way == "Enviar SMS")
            {
                Assert.Contains("******4567", app.Screen.WaitFor("== SmsRecoveryPage"));
                app.Screen.Do("tap Aceptar");
            }
            app.Screen.WaitFor("== PopUp_MensajeGenerico");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Código " + CodeSentTo(app, sentTo));
            app.Screen.Do("tap Validar");
            app.Screen.WaitFor("== CreatePasswordPage");
            app.Screen.Do("type Contraseña nueva Nueva123");
            app.Screen.Do("type Confirmar contraseña Nueva123");
            app.Screen.Do("tap Aceptar");
            Home(app);
        }

        [Fact]
        public void ForgottenPasswordIsResetByEmailAndOnlyTheNewOneWorks()
        {
            using var app = AppSession.Start();
            RecoverBy(app, "Enviar mail", "ana@correo.com");
            Assert.Equal("Nueva123", (string)Person(app, "ana")["Password"]);

            // Signs out through the help screen, then shows that the old password is now refused
            // and the new one works.
            app.Screen.Do("tap Ayuda");
            app.Screen.Do("tap Cerrar sesión");
            app.Screen.Do("tap Iniciar sesión");
            LogIn(app, "ana", "Clave123");
            Assert.Contains("Usuario o contraseña incorrectos", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");
            LogIn(app, "ana", "Nueva123");
            Home(app);
        }

        [Fact]
        public void ForgottenPasswordIsResetBySmsCode()
        {
            using var app = AppSession.Start();
            RecoverBy(app, "Enviar SMS", "3001234567");
            Assert.Equal("Nueva123", (string)Person(app, "ana")["Password"]);
            Assert.Equal("ana", Helpers.Settings.UserName);
        }

        [Fact]
        public void RecoveryRefusesAnUnknownUserAndAnSmsWithoutAPhoneOnFile()
        {
            // The arrange step removes the mobile number from person 2, so the second check has a
            // known user with no phone on file.
            using var app = AppSession.Start(arrange: store => store.Person(2).Remove("TelefonoMovil"));
            OpenLogin(app);
            app.Screen.Do("tap ¿Olvidaste tu contraseña?");
            app.Screen.Do("type Usuario / Correo electrónico nadie");
            Assert.Contains("No encontramos un usuario con estos datos", app.Screen.Do("tap Enviar mail"));
            // An unknown user gets a message, and nothing is written to the outbox.
            Assert.Empty(app.Store.List("outbox"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Usuario / Correo electrónico carlos");
            Assert.Contains("El usuario no cuenta con un número de celular registrado", app.Screen.Do("tap Enviar SMS"));
        }

        [Fact]
        public void TermsToReacceptShowOnHomeAndClearOnceAccepted()
        {
            // Starts already signed in with the terms flag set, so home shows the terms popup on
            // its own.
            using var app = AppSession.Start("ana", Flags("ana", "{\"ActualizarTyC\": true}"));
            app.Screen.WaitFor("== popup PopUpAceptacionTerminosYcondiciones", System.TimeSpan.FromSeconds(20));

            app.Screen.Do("tap Aceptar");
            Assert.DoesNotContain("PopUpAceptacionTerminosYcondiciones", app.Screen.Text);
            // Accepting removes the flag from the member's server record, not just the popup from
            // the screen.
            Assert.Null(Person(app, "ana")["Flags"]["ActualizarTyC"]);

            // After a restart with the same server data, home must settle with no terms popup;
            // WaitIdle lets any late popup appear before the check.
            app.Restart();
            Home(app);
            app.Screen.WaitIdle();
            Assert.DoesNotContain("PopUpAceptacionTerminosYcondiciones", app.Screen.Text);
        }

        /// <summary>From the home: the catalog's first award goes to the cart, and the product page stays open.</summary>
        static void AddToCart(AppSession app)
        {
            // The cart and the current address and contact ids are static on App and outlive a
            // session, so they are cleared to keep tests independent.
            App.Cart = null;
            App.CurrentIDDireccion = null;
            App.CurrentEditContacto = null;
            App.CurrentIDContacto = null;
            app.Screen.Do("tap Catálogo");
            app.Screen.Do("tap Todos los premios");
            // Waits for the catalog row with the camera award before picking, so the list has
            // loaded.
            app.Screen.WaitFor("8. [image premio108.png] | Cámara");
            app.Screen.Do("pick 1 1");
            app.Screen.Do("tap Agregar al carrito");
            app.Screen.Do("tap \uE82A");
        }

        [Fact]
        public void TermsReacceptedAtCheckoutCloseTheirOwnPopup()
        {
            using var app = AppSession.Start("ana", Flags("ana", "{\"ActualizarTyC\": true}"));
            app.Screen.WaitFor("== popup PopUpAceptacionTerminosYcondiciones", System.TimeSpan.FromSeconds(20));
            // Rejecting at home keeps the flag on the server, so the checkout asks for the terms
            // again.
            app.Screen.Do("tap Rechazar");
            AddToCart(app);
            app.Screen.Do("tap carrito");
            Assert.Contains("== popup PopUpAceptacionTerminosYcondiciones", app.Screen.Do("tap Pagar con puntos"));

            // The checkout's loading popup comes on top while the terms are accepted; the terms' popup leaves first.
            var closed = new List<string>();
            // Records the type name of each popup as it is popped, to check their order.
            System.EventHandler<Rg.Plugins.Popup.Events.PopupNavigationEventArgs> popped = (sender, e) => closed.Add(e.Page.GetType().Name);
            PopupNavigation.Instance.Popped += popped;
            try
            {
                app.Screen.Do("tap Aceptar");
                app.Screen.WaitFor("Calle 100 # 15-20");
                app.Screen.WaitIdle();
            }
            finally
            {
                // PopupNavigation.Instance is shared by all tests, so the handler is removed even
                // when a wait fails.
                PopupNavigation.Instance.Popped -= popped;
            }
            // The terms popup must be the first one popped, ahead of the checkout's loading popup.
            // No popup may remain once the address page is shown.
            Assert.Equal("PopUpAceptacionTerminosYcondiciones", closed.First());
            Assert.DoesNotContain("== popup", app.Screen.Text);
            Assert.Null(Person(app, "ana")["Flags"]["ActualizarTyC"]);
        }

        [Fact]
        public void ForcedPasswordChangeChecksItsFieldsAndClearsOnceDone()
        {
            // The seed asks sofia for both; home shows the terms over the password change.
            using var app = AppSession.Start("sofia");
            app.Screen.WaitFor("== popup PopUpAceptacionTerminosYcondiciones", System.TimeSpan.FromSeconds(20));
            // Both popups are open at once, the terms one on top; rejecting it exposes the
            // password change.
            Assert.Contains("== popup PopUp_RequiereActualizarClave", app.Screen.Text);
            app.Screen.Do("tap Rechazar");

            Assert.Contains("Todos los campos son obligatorios", app.Screen.Do("tap Actualizar"));
            // Here "answer" dismisses the messages, because this popup reports its checks through
            // alert dialogs.
            app.Screen.Do("answer Aceptar");
            app.Screen.Do("type EdTxtClaveActual Clave999");
            app.Screen.Do("type EdTxtClaveNueva Nueva123");
            app.Screen.Do("type EdTxtClaveNuevaConfirmacion Nueva124");
            Assert.Contains("Las claves no coinciden", app.Screen.Do("tap Actualizar"));
            app.Screen.Do("answer Aceptar");
            app.Screen.Do("type EdTxtClaveNuevaConfirmacion Nueva123");
            // Fields are checked in turn: all filled, then new and confirmation equal, and only
            // then the current password, on the server.
            Assert.Contains("La clave actual no es correcta", app.Screen.Do("tap Actualizar"));
            app.Screen.Do("answer Aceptar");

            app.Screen.Do("type EdTxtClaveActual Clave321");
            app.Screen.Do("tap Actualizar");
            app.Screen.WaitIdle();
            Assert.DoesNotContain("PopUp_RequiereActualizarClave", app.Screen.Text);
            Assert.Equal("Nueva123", (string)Person(app, "sofia")["Password"]);
            // A correct current password stores the new one and clears the server's flag.
            Assert.Null(Person(app, "sofia")["Flags"]["RequiereActualizarClave"]);
        }

        [Fact]
        public void ContactDataAreConfirmedAfterSignInWhenTheServerAsks()
        {
            // The seed asks pedro, who has no mobile on file.
            using var app = AppSession.Start();
            OpenLogin(app);
            LogIn(app, "pedro", "Clave654");
            var screen = app.Screen.WaitFor("== UpdateContactPage");
            // The contact page opens after sign-in with the e-mail already on file filled in.
            Assert.Contains("[entry Correo electrónico] pedro@correo.com", screen);

            app.Screen.Do("type Celular 3119998877");
            app.Screen.Do("tap Guardar");
            Home(app);
            // Saving writes the mobile to the server record and clears the flag that sent the
            // member to this page.
            Assert.Equal("3119998877", (string)Person(app, "pedro")["TelefonoMovil"]);
            Assert.Null(Person(app, "pedro")["Flags"]["RequiereActualizarInfoPersona"]);
        }

        [Fact]
        public void SignOutClearsTheSessionAndARestartShowsTheWelcomeScreen()
        {
            using var app = AppSession.Start("ana");
            Home(app);
            app.Screen.Do("tap Ayuda");
            app.Screen.Do("tap Cerrar sesión");
            app.Screen.WaitFor("== PageSwich");
            Assert.True(string.IsNullOrEmpty(Helpers.Settings.UserName));
            // Sign-out empties both the stored user name and the token, so a restart opens the
            // welcome screen instead of home.
            Assert.True(string.IsNullOrEmpty(Helpers.Settings.jwtToken));

            app.Restart();
            app.Screen.WaitFor("== PageSwich");
        }

        [Fact]
        public void SignOutLeavesTheNextMemberAnEmptyCart()
        {
            using var app = AppSession.Start("ana");
            Home(app);
            AddToCart(app);
            // Two backs return from the product page and the catalog to home, where the help tab
            // is.
            app.Screen.Do("back");
            app.Screen.Do("back");
            app.Screen.Do("tap Ayuda");
            // Signing out with items in the cart asks first; answering yes signs out and lands
            // back at the launch web-view popup.
            Assert.Contains("Tiene productos en el carrito", app.Screen.Do("tap Cerrar sesión"));
            app.Screen.Do("answer Si");
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Iniciar sesión");
            LogIn(app, "carlos", "Clave456");
            Home(app);
            Assert.Contains("No has hecho pedidos aún", app.Screen.Do("tap Carrito"));
            // The next member sees no orders and an App.Cart with no items, so the previous
            // member's cart was not carried over.
            Assert.Empty(App.Cart.Items);
        }
    }
}
