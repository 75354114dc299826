/*
 * End-to-end checks of the home, its tabs and account pages, driven through an AppSession that
 * renders each screen as text. Each test starts a session signed in as the same member through
 * Home, optionally seeding the Store first, then taps through the app and compares list items or
 * screen text. Items pulls the entries of a named list out of the rendered text, and Person reads
 * a cloned record from the Store under its lock to confirm what the server holds. Dispose ends the
 * session and clears the position variable one test sets.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NorleTro.Server;
using Xunit;

namespace NorleTro.Tests
{
    // The tabs, the home (balance, feeds, service menu), my account with the card,
    // the password change, the points summary and the transactions.
    public class HomeTests : IDisposable
    {
        /// <summary>
        /// Set by Home; null until a test starts a session.
        /// </summary>
        AppSession app;

        public void Dispose()
        {
            app?.Dispose();
            // The service-menu test sets this variable for the app; clearing it keeps the position
            // from reaching later tests.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", null);
        }

        /// <summary>Signed in as ana, on the home tab once it has loaded.</summary>
        string Home(Action<Store> arrange = null)
        {
            // The arrange callback changes the Store before the app loads its first screen.
            app = AppSession.Start(signedInAs: "ana", arrange: arrange);
            app.Screen.WaitFor("Productos destacados");
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }

        /// <summary>
        /// Looks the record up by user name and returns a clone taken under the lock, so later
        /// server writes don't change what the test reads.
        /// </summary>
        JObject Person(string userName)
        {
            lock (app.Store.Gate)
            {
                return (JObject)app.Store.Find("people", "UserName", userName).DeepClone();
            }
        }

        /// <summary>
        /// Finds the line that opens "[list name]", then takes the lines after it while they are
        /// indented or marked "&gt; " (the current carousel slide), dropping those two leading
        /// characters.
        /// </summary>
        static string[] Items(string screen, string list) =>
            screen.Split('\n').SkipWhile(l => !l.StartsWith("[list " + list + "]")).Skip(1).TakeWhile(l => l.StartsWith("  ") || l.StartsWith("> ")).Select(l => l.Substring(2).Trim()).ToArray();

        [Fact]
        public void SignedInStartShowsTheTabsWithTheMembersNameAndBalance()
        {
            // A balance with a fraction checks that the home shows only its whole points.
            var screen = Home(store => store.Account(1001)["SaldoPuntos"] = 31500.7);

            Assert.StartsWith("== MainPage: Inicio ==", screen);
            Assert.Contains("tabs: [Inicio] | Catálogo | Carrito | Perfil | Ayuda", screen);
            Assert.Contains("Hola Ana", screen);
            // The balance drops its fraction and groups its thousands.
            Assert.Contains("31,500\npuntos disponibles", screen);
            Assert.DoesNotContain("popup", screen);

            // The expiring toggle shows the first expiry entry, its date as dd/MM/yyyy.
            screen = app.Screen.Do("tap A vencer");
            // The toggle swaps the available balance for the first expiring amount and its date.
            Assert.Contains("3,200\npuntos a vencer el\n31/01/2027", screen);
            Assert.Contains("31,500\npuntos disponibles", app.Screen.Do("tap Disponibles"));

            Assert.Contains("tabs: Inicio | [Catálogo]", app.Screen.Do("tap Catálogo"));
            Assert.Contains("Hola Ana", app.Screen.Do("tap Inicio"));
        }

        [Fact]
        public void HomeFeedsComeFromTheServerAndOpenTheirPages()
        {
            var screen = Home();

            // Each feed is read from its own list on the home, in the order the server returns it.
            Assert.Equal(new[] { "1. [tap Polar patrocina la Copa de barrios]", "2. [tap Nuevos premios en el catálogo]", "3. [tap Temporada navideña Polar]" }, Items(screen, "cvNoticias"));
            Assert.Equal(new[] { "1. [tap Recargas]", "2. [tap Seguros]" }, Items(screen, "cvWidget"));
            // Featured awards come in list 6, each a tap target with name and price.
            Assert.Contains("Productos destacados\n[list 6]\n  1. [tap Audífonos inalámbricos 4,500 puntos]\n  2. [tap Cafetera eléctrica 8,200 puntos]", screen);

            // The WhatsApp button of parametric menu 17 opens the chat with its number and message.
            app.Screen.Do("tap whatsapp");
            // The opened address is checked in the screen log rather than on the screen.
            Assert.Contains("[open] whatsapp://send/?phone=+573005550100&text=Hola Polar, quiero saber de mis puntos", app.Screen.Log);

            screen = app.Screen.Do("tap Audífonos inalámbricos 4,500 puntos");
            Assert.Contains("== ProductDetailPage: Detalle del producto ==", screen);
            Assert.Contains("Audífonos bluetooth con estuche de carga.", screen);
        }

        [Fact]
        public void NewsCarouselMovesOnEveryTenSecondsAndStaysPastTheLastSlide()
        {
            Home();
            // The one-off widget scroll has moved the shared index to 1; the next tick shows slide 3.
            app.Screen.WaitFor("> 3. [tap Temporada navideña Polar]");
            // The page's binding context is read through Invoke, and BannerPosicion below is
            // polled the same way.
            var viewModel = app.Screen.Invoke(() => (ViewModels.MainPageViewModel)app.Screen.Page.BindingContext);
            // Index 3 is past the last slide: the carousel stays where it is.
            while (app.Screen.Invoke(() => viewModel.BannerPosicion) != 3)
            {
                System.Threading.Thread.Sleep(100);
            }
            app.Screen.WaitIdle();
            Assert.Contains("> 3. [tap Temporada navideña Polar]", app.Screen.Text);
            // The carousel comes back to the first slide after staying on the last.
            app.Screen.WaitFor("> 1. [tap Polar patrocina la Copa de barrios]");
        }

        [Fact]
        public void ServiceMenuShowsTheAllowedItemsAndOpensThem()
        {
            // A fixed position is set before the app starts, as latitude and longitude.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", "4.7364,-74.0871");
            var screen = Home();

            // Menus 913-917 and the ones not allowed stay out; past eight, seven show and "Más" the rest.
            Assert.Equal(new[] { "Misiones", "Contáctenos", "Escanear código", "Pago de servicios", "Transferir puntos", "Mis códigos", "Nuevos servicios" },
                Items(screen, "2").Select(i => i.Substring(i.IndexOf("[tap ") + 5).TrimEnd(']')));
            // The seventh item of the service menu opens a page whose list starts with the mobile
            // recharge.
            Assert.Contains("1. Recarga tu celular con puntos", app.Screen.Do("pick 2 7"));
            app.Screen.Do("back");
            // "Más" and the Ayuda tab leave out the first seven of the menus without 913-915 and 917.
            screen = app.Screen.Do("tap Más");
            // The overflow list holds the allowed menus left after the seven shown on the home.
            Assert.Equal(new[] { "1. [tap Noticias]", "2. [tap Notificaciones]", "3. [tap Puntos por dinero]", "4. [tap Mis facturas]" }, Items(screen, "listaMenus"));
            app.Screen.Do("pick listaMenus 4");
            Assert.Contains("7001 | Aprobada", app.Screen.WaitFor("== BillsPage"));
            app.Screen.Do("back");
            app.Screen.Do("tap Más");
            app.Screen.Do("pick listaMenus 1");
            Assert.Contains("== NewsPage: Noticias", app.Screen.WaitFor("Temporada navideña Polar"));
            app.Screen.Do("back");
            // The Ayuda tab lists the same four menus as "Más".
            Assert.Equal(new[] { "1. Noticias", "2. Notificaciones", "3. Puntos por dinero", "4. Mis facturas" }, Items(app.Screen.Do("tap Ayuda"), "1"));
            Assert.Contains("== NewsPage: Noticias", app.Screen.Do("pick 1 1"));

            app.Screen.Do("back");
            app.Screen.Do("tap Inicio");
            app.Screen.Do("tap Misiones");
            Assert.Contains("Exhibición Polar en tu tienda", app.Screen.WaitFor("== MissionsPage: Misiones"));
            app.Screen.Do("back");
            // The home's "Ganar puntos" opens the missions page too.
            app.Screen.Do("tap Ganar puntos");
            app.Screen.WaitFor("== MissionsPage: Misiones");
        }

        [Fact]
        public void ServiceMenuFollowsTheProgramsAllowedItems()
        {
            var screen = Home(store =>
            {
                var menus = (JArray)store.Program(58)["MenusAcceso"];
                // Menus 944 and 961 are marked as not allowed, leaving exactly eight.
                foreach (var menu in menus.Where(m => (int)m["IDMenu"] == 944 || (int)m["IDMenu"] == 961))
                {
                    menu["PermiteAcceso"] = false;
                }
            });

            // Eight allowed now: all shown, no "Más".
            Assert.Equal(new[] { "Misiones", "Contáctenos", "Transferir puntos", "Mis códigos", "Nuevos servicios", "Notificaciones 2", "Puntos por dinero", "Mis facturas" },
                Items(screen, "2").Select(i => i.Substring(i.IndexOf("[tap ") + 5).TrimEnd(']')));
            // With eight or fewer allowed menus there is no overflow button.
            Assert.DoesNotContain("[button Más]", screen);
        }

        [Fact]
        public void MyAccountShowsTheCardWithItsQrTheOrdersAndTheTransactions()
        {
            Home();

            var screen = app.Screen.Do("tap Mi cuenta");
            Assert.Contains("== ProfilePage", screen);
            Assert.Contains("tabs: [ProfilePage] | Actualizar datos | Mis Redenciones | Mis Transacciones", screen);
            // The card shows first and last name, the member's identifier, the category and a QR
            // of the identifier.
            Assert.Contains("Ana\nPérez\n5b1e8a9c-0f3d-4c52-9a0e-2d7f6c1b3a01\nCategoría:\nOro\n[QR_CODE 5b1e8a9c-0f3d-4c52-9a0e-2d7f6c1b3a01]", screen);
            // The two taps switch the card's code between a Code 128 barcode and a QR of the same
            // identifier.
            Assert.Contains("[CODE_128 5b1e8a9c-0f3d-4c52-9a0e-2d7f6c1b3a01]", app.Screen.Do("tap Código de barras"));
            Assert.Contains("[QR_CODE 5b1e8a9c-0f3d-4c52-9a0e-2d7f6c1b3a01]", app.Screen.Do("tap Código QR"));

            screen = app.Screen.Do("tap Mis Redenciones");
            Assert.Contains("1. 20 Nov 2026 | Bono de cine | Pedido: 5001 | Cantidad: 1 | Entregado", screen);

            screen = app.Screen.Do("tap Mis Transacciones");
            // Waiting for the oldest movement means the transactions list has loaded all five.
            screen = app.Screen.WaitFor("Compras de agosto");
            Assert.Equal(new[]
            {
                "1. Redención | Pedido 5001 | 20/11/2026 | -1,200",
                "2. Factura | Factura 4711 | 05/11/2026 | 3,700",
                "3. Misión | Exhibición Polar en tu tienda | 20/10/2026 | 3,000",
                "4. Factura | Factura 4587 | 03/10/2026 | 4,500",
                "5. Acumulación | Compras de agosto | 01/09/2026 | 15,000"
            }, Items(screen, "1"));
        }

        [Fact]
        public void PasswordChangeSignsInWithTheNewOne()
        {
            Home();
            app.Screen.Do("tap Mi cuenta");
            app.Screen.Do("tap CAMBIAR CLAVE");
            app.Screen.WaitFor("== ChangePasswordPage");

            app.Screen.Do("type Escribe tu contraseña actual Clave123");
            app.Screen.Do("type Escribe tu contraseña nueva Nueva#2027");
            app.Screen.Do("type Confirma tu contraseña nueva Nueva#2027");
            app.Screen.Do("tap Cambiar mi contraseña");

            app.Screen.WaitFor("== MainPage: Inicio");
            // The Store now holds the new password.
            Assert.Equal("Nueva#2027", (string)Person("ana")["Password"]);
            Assert.Contains("Hola Ana", app.Screen.WaitFor("Productos destacados"));

            // Signed out, the old password no longer signs in; the new one does.
            app.Screen.WaitIdle();
            app.Screen.Do("tap Perfil");
            // The profile menu entries are numbered; the number before the dot of the "Cerrar
            // sesión" entry is picked.
            app.Screen.Do("pick ItemsView " + Items(app.Screen.WaitFor("Cerrar sesión |"), "ItemsView").First(i => i.Contains("Cerrar sesión")).Split('.')[0]);
            app.Screen.WaitFor("== PageSwich");
            app.Screen.WaitIdle();
            // A web-view popup may show after signing out; it is accepted only when present.
            if (app.Screen.Text.Contains("popup PopUp_WebView"))
            {
                app.Screen.Do("tap Aceptar");
            }
            app.Screen.Do("tap Iniciar sesión");
            app.Screen.WaitFor("== LoginPage");
            app.Screen.Do("type Usuario ana");
            app.Screen.Do("type Contraseña Clave123");
            // The old password is refused with an alert, which is accepted before trying the new
            // one.
            Assert.Contains("Usuario o contraseña incorrectos", app.Screen.Do("tap Iniciar sesión"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Contraseña Nueva#2027");
            app.Screen.Do("tap Iniciar sesión");
            Assert.Contains("Hola Ana", app.Screen.WaitFor("Productos destacados"));
        }

        [Fact]
        public void PasswordChangeChecksItsFieldsAndTheCurrentPassword()
        {
            Home();
            app.Screen.Do("tap Mi cuenta");
            app.Screen.Do("tap CAMBIAR CLAVE");
            app.Screen.WaitFor("== ChangePasswordPage");

            app.Screen.Do("type Escribe tu contraseña actual Clave123");
            // With only the current password typed, the empty fields are reported first.
            Assert.Contains("Todos los campos son obligatorios", app.Screen.Do("tap Cambiar mi contraseña"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type Escribe tu contraseña nueva Nueva#2027");
            app.Screen.Do("type Confirma tu contraseña nueva Nueva#2028");
            // The two new passwords differ, so the change is refused before the current one is
            // checked.
            Assert.Contains("Las claves no coinciden", app.Screen.Do("tap Cambiar mi contraseña"));
            app.Screen.Do("tap Aceptar");

            // A wrong current password, with the confirmation set back to match, reaches the last
            // check.
            app.Screen.Do("type Escribe tu contraseña actual Clave999");
            app.Screen.Do("type Confirma tu contraseña nueva Nueva#2027");
            Assert.Contains("La clave actual no es correcta", app.Screen.Do("tap Cambiar mi contraseña"));
            // Every refusal leaves the stored password as it was.
            Assert.Equal("Clave123", (string)Person("ana")["Password"]);
        }

        [Fact]
        public void PointsSummaryShowsTheHistoryByKindTenAPage()
        {
            // Six codes and six bills besides the seed's five movements: seventeen rows, of which
            // only eight are of the transactions kind; the tab pages all of them.
            Home(store =>
            {
                // Twelve movements on consecutive days, worth 10 to 120 points, the first six as
                // codes and the rest as bills.
                for (var i = 1; i <= 12; i++)
                {
                    var kind = i <= 6 ? "Codigos" : "Facturas";
                    store.List("transactions").Add(new JObject { ["IDTransaccion"] = 9100 + i, ["IDCuenta"] = 1001, ["Tipo"] = kind, ["Puntos"] = 10 * i, ["Descripcion"] = (i <= 6 ? "Código " : "Factura ") + i, ["Fecha"] = new DateTime(2026, 12, i, 12, 0, 0) });
                }
            });

            var screen = app.Screen.Do("tap VER MÁS");
            screen = app.Screen.WaitFor("Factura 12");
            // The summary shows the same 25,000 the seed gives the home.
            Assert.Contains("Resumen de mis puntos\n25,000\ndisponibles", screen);
            var page1 = Items(screen, "1");
            // Page one holds the ten newest rows: the twelve added movements run newest first,
            // down to the third code.
            Assert.Equal(10, page1.Length);
            Assert.Equal("1. Factura Factura 12 | 12 dic 26 | + 120", page1[0]);
            Assert.Equal("10. Código Código 3 | 3 dic 26 | + 30", page1[9]);

            // Page two holds the remaining seven of the seventeen.
            screen = app.Screen.Do("tap Siguiente");
            screen = app.Screen.WaitFor("Compras de agosto");
            Assert.Equal(new[] { "1. Código Código 2 | 2 dic 26 | + 20", "2. Código Código 1 | 1 dic 26 | + 10", "3. Redención Pedido 5001 | 20 nov 26 | -1200",
                "4. Factura Factura 4711 | 5 nov 26 | + 3700", "5. Misión Exhibición Polar en tu tienda | 20 oct 26 | + 3000", "6. Factura Factura 4587 | 3 oct 26 | + 4500",
                "7. Acumulación Compras de agosto | 1 sep 26 | + 15000" }, Items(screen, "1"));

            screen = app.Screen.Do("tap Facturas");
            // Six added bills and the seed's two, newest first, on a single page.
            Assert.Equal(new[] { "1. Factura Factura 12 | 12 dic 26 | + 120", "2. Factura Factura 11 | 11 dic 26 | + 110", "3. Factura Factura 10 | 10 dic 26 | + 100",
                "4. Factura Factura 9 | 9 dic 26 | + 90", "5. Factura Factura 8 | 8 dic 26 | + 80", "6. Factura Factura 7 | 7 dic 26 | + 70",
                "7. Factura Factura 4711 | 5 nov 26 | + 3700", "8. Factura Factura 4587 | 3 oct 26 | + 4500" }, Items(screen, "1"));
            screen = app.Screen.Do("tap Misiones");
            Assert.Equal(new[] { "1. Misión Exhibición Polar en tu tienda | 20 oct 26 | + 3000" }, Items(screen, "1"));

            Assert.Contains("3,200\npuntos a vencer el\n31/01/2027", app.Screen.Do("tap A vencer"));
        }
        [Fact]
        public void InicioShowsTheBalanceAfterACodeIsRedeemed()
        {
            Home();
            app.Screen.Do("tap Escanear código");
            app.Screen.Do("tap Escribir / código");
            // The code is typed by hand and sent; the alert that follows is answered before
            // leaving.
            app.Screen.Do("type EdTxtCodigo POLAR7K2M9Q");
            app.Screen.Do("tap Enviar");
            app.Screen.WaitFor("== alert");
            app.Screen.Do("answer OK");
            app.Screen.Do("back");
            app.Screen.Do("tap Catálogo");
            // Going to another tab and back shows 25,500, 500 more than the seed's 25,000.
            Assert.Contains("25,500\npuntos disponibles", app.Screen.Do("tap Inicio"));
        }

        [Fact]
        public void PointsByBrandPageShowsTheLatestMovementsOfEachKind()
        {
            // A profile menu item names the page.
            Home();
            app.Screen.Do("tap Perfil");
            // Opened through the profile menu, picking the entry by its number as in the sign-out
            // step.
            app.Screen.Do("pick ItemsView " + Items(app.Screen.WaitFor("Puntos por marca |"), "ItemsView").First(i => i.Contains("Puntos por marca")).Split('.')[0]);
            var screen = app.Screen.WaitFor("| Exhibición Polar en tu tienda | 3,000 puntos");
            Assert.Contains("== SummaryPointsBrandPage", screen);
            Assert.Equal(new[] { "1. [image Transaccion2.svg] | Pedido 5001 | -1,200 puntos", "2. [image Transaccion2.svg] | Compras de agosto | 15,000 puntos",
                "3. [image Facturas.svg] | Factura 4711 | 3,700 puntos", "4. [image Facturas.svg] | Factura 4587 | 4,500 puntos",
                "5. [image Misiones.svg] | Exhibición Polar en tu tienda | 3,000 puntos" }, Items(screen, "1"));
            // The second list totals points by brand and ranks them.
            Assert.Equal(new[] { "1. Polar | Top #1 | 21,700  ptos", "2. Maltín | Top #2 | 4,500  ptos" }, Items(screen, "2"));
        }
    }
}
