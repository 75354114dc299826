/*
 * Drives the app through the session's screen commands ("tap", "type", "push", "pick", "answer",
 * "back") and checks both the screen text and what reached the in-process store. Every test
 * assigns the app field, so Dispose stops that test's session. Work the app does in the background
 * is read back through Eventually, which polls the store under its Gate lock. Sign-ins start from
 * the welcome page through LogIn, and OrderAward is the shared path from home to a points order,
 * used by the marketing and store-rating tests.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Xunit;

namespace NorleTro.Tests
{
    // What runs by itself: pushes, the push id, the version check, analytics, the
    // marketing contact, the daily resend counters and the store-rating prompt.
    public class AutoTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this holds only the running test's
        /// session.
        /// </summary>
        AppSession app;

        public void Dispose() => app?.Dispose();

        [Fact]
        public void PushBeforeSignInIsKeptAndOpenedAfterIt()
        {
            app = AppSession.Start();
            // A start without a kept sign-in shows the PopUp_WebView popup first; it is closed
            // with Aceptar before anything else is tapped.
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            // A push arriving while signed out leaves the app on PageSwich; the rest of the test
            // checks it is kept and acted on after the sign-in.
            var screen = app.Screen.Do("push {\"Redirection\":\"Misiones\",\"FirstValue\":\"2\"}");
            Assert.Contains("== PageSwich", screen);

            LogIn("ana", "Clave123");
            // After the sign-in, the kept push (Redirection "Misiones", FirstValue "2") opens that
            // mission's detail, whose text holds "Embajador Polar".
            screen = app.Screen.WaitFor("== MissionDetailPage");
            Assert.Contains("Embajador Polar", screen);
            app.Screen.Do("back");
            // Back from the detail lands on MissionsPage. If WaitIdle returns false, the assertion
            // runs on an empty string and fails.
            Assert.Contains("== MissionsPage", app.Screen.WaitIdle() ? app.Screen.Text : "");
        }

        [Fact]
        public void OrdersPushBeforeSignInOpensTheOrdersAfterIt()
        {
            app = AppSession.Start();
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            // A redirection with no FirstValue: "pedidos" names a page, not an item.
            app.Screen.Do("push {\"Redirection\":\"pedidos\"}");

            LogIn("ana", "Clave123");
            // The orders page lists the seed's order 5001 once the sign-in completes.
            Assert.Contains("Bono de cine | Pedido: 5001", app.Screen.WaitFor("== ExpensesPage"));
        }

        [Fact]
        public void InAppMessageLinkOpensThePageItNames()
        {
            // Starting with "ana" restores a kept sign-in, so neither the welcome popup nor LogIn
            // is needed.
            app = AppSession.Start("ana");
            app.Screen.WaitFor("== MainPage: Inicio");
            app.Screen.WaitIdle();
            // The handler is called on the app's thread through Invoke. The link's redireccion and
            // valor query values name the same target as the first test's push (Misiones, 2), and
            // the same mission detail is expected.
            app.Screen.Invoke(() => OneSignal.Current.InAppMessageClickedHandler(new OSInAppMessageAction { clickName = "https://polar.example/promo?redireccion=Misiones&valor=2" }));
            var screen = app.Screen.WaitFor("== MissionDetailPage");
            Assert.Contains("Embajador Polar", screen);
        }

        [Fact]
        public void PushIdReachesTheServer()
        {
            app = AppSession.Start("ana");
            app.Screen.WaitFor("== MainPage: Inicio");
            // SingleOrDefault throws if more than one token was stored, so this also checks the id
            // is registered once.
            var token = Eventually(() => app.Store.List("pushTokens").OfType<JObject>().SingleOrDefault());
            string playerId = null;
            // The comparison on the next line needs this callback to have run already.
            OneSignal.Current.IdsAvailable((id, pushToken) => playerId = id);
            Assert.Equal(playerId, (string)token["TokenRegistro"]);
            Assert.Equal(1, (int)token["IDPersona"]);
            Assert.Equal(58, (int)token["IDPrograma"]);
            Assert.Equal("Android", (string)token["SO"]);
            Assert.Equal("ONESIGNAL", (string)token["Observaciones"]);
            // The external user id is the account id 1001, not the person id 1 sent with the
            // token.
            Assert.Equal("1001", OneSignal.Current.ExternalUserId);
        }

        [Fact]
        public void MarketingContactIsUpsertedAtSignInWhenTheProgramTurnsItOn()
        {
            app = AppSession.Start();
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            LogIn("ana", "Clave123");

            // The sync runs beside the sign-in: the contact is created, the account keeps its id
            // and the LOGIN event is sent for it.
            var contact = Eventually(() => app.Store.List("smContacts").OfType<JObject>().SingleOrDefault());
            // ana's account is 1001, the same id checked as SMContactID's owner below.
            Assert.Equal("ana@correo.com", (string)contact["email"]);
            Assert.Equal(1001, (int)contact["externalId"]);
            var sentEvent = Eventually(() => app.Store.List("smEvents").OfType<JObject>().SingleOrDefault());
            // Held under Gate because the app's background work may still be writing to the store.
            lock (app.Store.Gate)
            {
                Assert.Equal((string)contact["contactId"], (string)app.Store.Account(1001)["SMContactID"]);
                Assert.Equal((string)contact["contactId"], (string)sentEvent["contactId"]);
                Assert.Equal("LOGIN", (string)sentEvent["contactEvent"]["contactExtEventType"]);
            }
        }

        [Fact]
        public void MarketingContactFollowsThePushIdAndTheOrders()
        {
            // Cart and address are static App state that AppSession.Start does not clear, so they
            // are reset before an order.
            App.Cart = null;
            App.CurrentIDDireccion = null;
            app = AppSession.Start("ana");
            // "Productos destacados" shows on home once its products have loaded.
            app.Screen.WaitFor("Productos destacados");
            app.Screen.WaitIdle();

            // Signed in before: the push id's registration links the contact.
            var contactId = (string)Eventually(() => app.Store.List("smContacts").OfType<JObject>().SingleOrDefault())["contactId"];
            // Eventually returns only a non-null value, so this waits until the account's
            // SMContactID is written, then compares it with the contact created.
            Assert.Equal(contactId, (string)Eventually(() => (string)app.Store.Account(1001)["SMContactID"]));

            // An order sends its PURCHASE event and the delivery address.
            OrderAward();
            // Filtered by type so that other events sent for the contact do not match.
            var purchase = Eventually(() => app.Store.List("smEvents").OfType<JObject>().SingleOrDefault(e => (string)e["contactEvent"]["contactExtEventType"] == "PURCHASE"));
            Assert.Equal(contactId, (string)purchase["contactId"]);
            // The ?. lets a contact still without an address give null, which keeps Eventually
            // polling until the address arrives.
            Assert.StartsWith("Dirección: Calle 100 # 15-20", Eventually(() => (string)app.Store.List("smContacts")[0]["address"]?["streetAddress"]));
        }

        /// <summary>What the server holds once the app's work in the background has reached it.</summary>
        T Eventually<T>(Func<T> read) where T : class
        {
            // Up to 100 tries 100 ms apart, about ten seconds, then TimeoutException; T is a class
            // so null can mean not there yet.
            for (var tries = 0; tries < 100; tries++)
            {
                lock (app.Store.Gate)
                {
                    // read runs inside the Gate lock, so it never sees the store halfway through a
                    // write.
                    var value = read();
                    if (value != null)
                    {
                        return value;
                    }
                }
                // The sleep is outside the lock, so the server can write in the meantime.
                System.Threading.Thread.Sleep(100);
            }
            throw new TimeoutException("the server never got it");
        }

        void LogIn(string user, string password)
        {
            // The first tap on the welcome page opens LoginPage; the second "Iniciar sesión" is
            // that page's own button.
            app.Screen.Do("tap Iniciar sesión");
            app.Screen.WaitFor("== LoginPage");
            app.Screen.Do("type Usuario " + user);
            app.Screen.Do("type Contraseña " + password);
            app.Screen.Do("tap Iniciar sesión");
        }

        [Fact]
        public void NewerStoreVersionShowsTheUpdatePopupAndAnEqualOneDoesNot()
        {
            // The store reports 1.0.1, newer than the installed 1.0.0, so the update popup shows
            // over home.
            app = AppSession.Start("ana", store => store.Data["storeVersion"] = "1.0.1");
            var screen = app.Screen.WaitFor("== popup PopUp_ActualizarVersion");
            Assert.Contains("== MainPage: Inicio", screen);
            Assert.Contains("Hay una nueva versión de la aplicación.", screen);
            app.Screen.Do("tap Cancelar");
            // Disposed here so the second Start begins a fresh session; the field then holds the
            // new one for the class's Dispose.
            app.Dispose();

            // The store has the installed version (1.0.0): no popup. (The closed program's notice
            // shows the popup too: the Dratafen head's start test.)
            app = AppSession.Start("ana");
            app.Screen.WaitFor("== MainPage: Inicio");
            // WaitIdle first, so a popup that appears late would already be in the text.
            app.Screen.WaitIdle();
            Assert.DoesNotContain("PopUp_ActualizarVersion", app.Screen.Text);
        }

        [Fact]
        public void AnalyticsFollowTheMemberFromTheOpeningToTheSignIn()
        {
            app = AppSession.Start();
            app.Screen.WaitFor("== popup PopUp_WebView");
            app.Screen.Do("tap Aceptar");
            LogIn("ana", "Clave123");
            app.Screen.WaitFor("== MainPage: Inicio");
            app.Screen.WaitIdle();
            // Assert.Equal on sequences checks count and order, so the analytics lines must be
            // exactly these five in this order.
            Assert.Equal(new[]
            {
                "[analytics] app_open",
                "[analytics] sign_up ParameterTarget=bienvenida ParameterLocation=Central ParameterType=btn ParameterText=iniciosesion",
                "[analytics] login ParameterTarget=Login ParameterLocation=Central ParameterType=Button ParameterText=iniciosesion",
                "[analytics] user id 1",
                "[analytics] user name ana"
            }, app.Screen.Log.Where(l => l.StartsWith("[analytics]")));
        }

        [Fact]
        public void ResendCountersResetWhenTheDayChanges()
        {
            // Today's e-mail resends are over the program's limit (3).
            app = AppSession.Start();
            // The resend counters are written only once the app has finished starting.
            app.Screen.WaitIdle();
            // Count 4 with today's date, over the limit of 3, so the send is refused.
            StoreResends(DateTime.Now);
            Assert.Contains("Superaste el número de envíos de hoy, intenta mañana.", ForgotPasswordByMail());

            // The same count, made yesterday: the next start resets it and the code is sent.
            StoreResends(DateTime.Now.AddDays(-1));
            // The date is yesterday, so the restart resets the count and the mail goes out.
            Assert.Contains("Te hemos enviado un Email para que recuperes la contraseña", ForgotPasswordByMail());
        }

        void StoreResends(DateTime day)
        {
            app.Screen.Invoke(() =>
            {
                // Written on the app's thread through Invoke into the keys the app reads at start.
                app.Screen.App.Properties["IntentosReenvioEmail"] = 4;
                app.Screen.App.Properties["FechaReintentos"] = day;
            });
            // The restart makes the app read the counters anew, as a new start would.
            app.Restart();
        }

        string ForgotPasswordByMail()
        {
            app.Screen.WaitFor("== PageSwich");
            app.Screen.Do("tap Iniciar sesión");
            app.Screen.Do("tap ¿Olvidaste tu contraseña?");
            app.Screen.WaitFor("== ForgotPasswordPage");
            app.Screen.Do("type entry ana");
            app.Screen.Do("tap Enviar mail");
            // Both the refusal and the confirmation show in PopUp_MensajeGenerico, so its text is
            // returned for the caller to check.
            return app.Screen.WaitFor("== PopUp_MensajeGenerico");
        }

        [Fact]
        public void StorePromptAfterAnOrderUntilTheMemberRates()
        {
            // Static cart and address state are cleared before the order, as in
            // MarketingContactFollowsThePushIdAndTheOrders.
            App.Cart = null;
            App.CurrentIDDireccion = null;
            app = AppSession.Start("ana");
            app.Screen.WaitFor("Productos destacados");
            app.Screen.WaitIdle();

            var screen = OrderAward();
            Assert.Contains("== alert: Calificación ==", screen);
            Assert.Contains("¿Te gusta Polar? Califícanos en la tienda.", screen);
            // Answering Calificar hands over to the store's rating request, seen in the log.
            app.Screen.Do("answer Calificar");
            Assert.Contains("[rating] the store asks to rate the app", app.Screen.Log);

            // Rated: the next order does not ask again.
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== ExpensesPage");
            // Back to home, so OrderAward can start again from its Catálogo tap.
            app.Screen.Do("back");
            screen = OrderAward();
            // The member rated after the first order, so the second order gives no rating alert.
            Assert.DoesNotContain("Calificación", screen);
        }

        /// <summary>From home: the catalog's first award, to the cart and ordered with points; the order popup closed.</summary>
        string OrderAward()
        {
            app.Screen.Do("tap Catálogo");
            // "4. Bonos" shows once the catalog's categories have loaded.
            app.Screen.WaitFor("4. Bonos");
            app.Screen.Do("tap Todos los premios");
            app.Screen.WaitFor("1. ");
            // Picks the first entry of the first list, the catalog's first award.
            app.Screen.Do("pick 1 1");
            app.Screen.WaitFor("== ProductDetailPage");
            app.Screen.Do("tap Agregar al carrito");
            // The icon button is tapped by its glyph text.
            app.Screen.Do("tap \uE82A");
            app.Screen.Do("tap carrito");
            app.Screen.Do("tap Pagar con puntos");
            app.Screen.WaitFor("Calle 100 # 15-20");
            // Both check boxes are ticked before Continuar.
            app.Screen.Do("tap checkBoxStatus");
            app.Screen.Do("tap checkBoxTYC");
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== popup PopUp_CompletePurchase");
            app.Screen.Do("tap Aceptar");
            // WaitIdle after closing the popup, so an alert that follows the order, such as the
            // rating prompt, is in the returned text.
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }
    }
}
