using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    // The benefits home, merchants, benefits and their coupons, the merchants' map,
    // news, new services (widgets) and notifications.
    public class BenefitsTests : IDisposable
    {
        // Icon-font glyph of the coupon's share button.
        const string Share = "\uE943";

        /// <summary>
        /// Set by BenefitsHome or by a test's own AppSession.Start, and null until then, which is
        /// why Dispose checks it.
        /// </summary>
        AppSession app;

        public BenefitsTests()
        {
            // Set before any app starts, as a "lat,lon" string, so every location lookup in the
            // test gets this position unless the test clears it.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", "4.7364,-74.0871");
        }

        public void Dispose()
        {
            // The session is stopped, and its data folder deleted, before the position is cleared,
            // so the next test begins with no position set.
            app?.Dispose();
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", null);
        }

        /// <summary>Ana, with Polar's home set to the benefits home.</summary>
        string BenefitsHome()
        {
            // The arrange step runs after the store is reset and before the app starts, so program
            // 58's record already carries HomeDefault when the app asks for it. Waiting for a
            // merchant's name means the merchants have loaded.
            app = AppSession.Start("ana", store => store.Program(58)["HomeDefault"] = "HOME_BENEFICIOS");
            return app.Screen.WaitFor("Restaurante El Fogón");
        }

        /// <summary>What the phone printed (browser, share) while the action ran.</summary>
        static string Printed(Action action)
        {
            // The previous writer is kept and restored in finally, even if the action throws;
            // otherwise every later Console write would go into this StringWriter.
            var output = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
            }
            return printed.ToString();
        }

        /// <summary>
        /// Opens the merchant from the benefits home, waits for its page and picks the benefit by
        /// its position in ListViewProductosDestacados, counting from 1 as the list numbers its
        /// rows; it returns the screen that follows.
        /// </summary>
        string Benefit(string merchant, int benefit)
        {
            BenefitsHome();
            app.Screen.Do("tap " + merchant);
            app.Screen.WaitFor("== CommerceBenefits");
            return app.Screen.Do("pick ListViewProductosDestacados " + benefit);
        }

        [Fact]
        public void BenefitsHomeShowsBalanceBannersAndMerchantsWithTheirBenefits()
        {
            var screen = BenefitsHome();

            Assert.Contains("== MainPage_HomeBeneficios: Inicio", screen);
            Assert.Contains("25,000", screen);
            Assert.Contains("puntos disponibles", screen);
            // Carriage returns are removed so the check holds whatever line ending the screen text
            // uses. The banner list has two rows, and only the first is marked with ">".
            Assert.Contains("[list 1]\n> 1. \n  2. \n", screen.Replace("\r", ""));
            Assert.Contains("1. Restaurantes | Restaurante El Fogón | [tap 20% en el plato del día Válido hasta: 03/31/2027] | [tap Postre de cortesía]", screen);
            // The merchant's benefit that ended in November is not offered.
            Assert.Contains("2. Entretenimiento | Cinema Paraíso | [tap 2x1 en boletas los martes Válido hasta: 01/31/2027] | Más beneficios +", screen);
            Assert.DoesNotContain("crispetas", screen);

            // Each benefit line opens its benefit.
            Assert.Contains("Presenta el cupón al pagar.", app.Screen.Do("tap 20% en el plato del día Válido hasta: 03/31/2027"));
            app.Screen.Do("back");
            screen = app.Screen.Do("tap Postre de cortesía");
            // The detail shows the Cart and Qr toolbar items, then a tappable image tagged
            // beneficio-9002, then the benefit's title.
            Assert.Contains("== CommerceBenefitsDetail: Detalle del beneficio ==\n[tool Cart]\n[tool Qr]\n[tap beneficio-9002]\nPostre de cortesía", screen.Replace("\r", ""));
        }

        [Fact]
        public void MerchantShowsItsBenefits()
        {
            BenefitsHome();
            var screen = app.Screen.Do("tap Cinema Paraíso");

            Assert.Contains("== CommerceBenefits: Cinema Paraíso ==", screen);
            Assert.Contains("1. 2x1 en boletas los martes", screen);
            // Only the text from the first list marker onward is searched, so a "2." elsewhere on
            // the screen cannot fail the check. Finding no second row there means the merchant
            // lists exactly one benefit.
            Assert.DoesNotContain("2.", screen.Substring(screen.IndexOf("[list")));
        }

        [Fact]
        public void BenefitDetailShowsItsCouponAsQr()
        {
            var screen = Benefit("Restaurante El Fogón", 1);

            Assert.Contains("== CommerceBenefitsDetail: Detalle del beneficio ==", screen);
            Assert.Contains("20% en el plato del día\nRestaurante El Fogón\nVálido hasta: 03/31/2027\nDESCRIPCIÓN\nPresenta el cupón al pagar.", screen.Replace("\r", ""));

            screen = app.Screen.Do("tap Qr");
            // This is the coupon held in the store for account 1001 and prize 9001. Single fails
            // if opening the QR left no coupon, or more than one, for that pair.
            var coupon = (string)app.Store.List("cupones").OfType<JObject>().Single(c => (int)c["IDCuenta"] == 1001 && (int)c["IDPremio"] == 9001)["UUID"];
            Assert.Contains("== QrProducto", screen);
            Assert.Contains(coupon, screen);

            // The phone prints a shared text as "[share] " followed by the text, so the capture
            // proves that the share button sends the coupon's UUID.
            Assert.Contains("[share] " + coupon, Printed(() => app.Screen.Do("tap " + Share)));

            // The coupon is the account's own: the same one next time.
            app.Screen.Do("back");
            Assert.Contains("== Image_ProductBenefit: 20% en el plato del día", app.Screen.Do("tap beneficio-9001"));
            app.Screen.Do("tap Cerrar");
            app.Screen.Do("back");
            // After closing the image and going back to the merchant, the same benefit is picked
            // again. Its QR must still show the first coupon's UUID.
            screen = app.Screen.Do("pick ListViewProductosDestacados 1");
            Assert.Contains(coupon, app.Screen.Do("tap Qr"));
        }

        [Fact]
        public void MapShowsTheMerchantsLocationsNearThePosition()
        {
            Benefit("Restaurante El Fogón", 1);
            app.Screen.Do("tap Mapa");
            // The map fills only after the position lookup and the merchants' locations arrive, so
            // the test waits for the first "pin " line before reading it.
            var screen = app.Screen.WaitFor("pin ");

            Assert.Contains("== MapPageBenefits", screen);
            Assert.Contains("pin El Fogón Suba", screen);
            Assert.Contains("pin El Fogón Usaquén", screen);
            // Of the seed's locations, only those near the set position get pins.
            Assert.DoesNotContain("Medellín", screen);
        }

        [Fact]
        public void MapWithoutGpsAsksToTurnItOn()
        {
            Benefit("Restaurante El Fogón", 1);
            // The position is cleared after the app is running and just before the map opens, so
            // the map's lookup finds no fix. The constructor's value is not restored, and Dispose
            // clears it anyway.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", null);
            app.Screen.Do("tap Mapa");
            var screen = app.Screen.WaitFor("El GPS no esta disponible, por favor actívelo en la configuración de su celular.");

            Assert.DoesNotContain("pin ", screen);
            // One lookup, so one message.
            screen = app.Screen.Do("tap Aceptar");
            Assert.Contains("== MapPageBenefits", screen);
            Assert.DoesNotContain("El GPS no esta disponible", screen);
        }

        [Fact]
        public void NewsFeatureTheNewestAndOpenTheirDetail()
        {
            app = AppSession.Start("ana");
            app.Screen.WaitIdle();
            // WaitIdle lets the home finish loading before this simulated push, whose Redirection
            // "noticias" opens the news page.
            app.Screen.Do("push {\"Redirection\":\"noticias\"}");
            var screen = app.Screen.WaitFor("== NewsPage");
            // The page's title shows before its lists are filled, hence the second wait.
            screen = app.Screen.WaitFor("[list");

            // Newest first and featured; what is not yet published is not shown.
            Assert.Contains("[tap Nuevos premios en el catálogo]\n[list 1]\n  1. Temporada navideña Polar\n  2. Polar patrocina la Copa de barrios", screen.Replace("\r", ""));
            Assert.DoesNotContain("Polar Zero", screen);

            screen = app.Screen.Do("tap Nuevos premios en el catálogo");
            Assert.Contains("== NewsDetailPage: Detalle de la noticia ==", screen);
            // The detail's web view loads the item's page under the server's base URL, with the
            // session's account, program and person ids as query parameters.
            Assert.Contains($"[web {app.Url}noticias/102.html?IDCuenta=1001&IDPrograma=58&IDPersona=1]", screen);

            // A push naming a news item opens it.
            app.Screen.Do("push {\"Redirection\":\"noticias\",\"FirstValue\":\"Temporada navideña Polar\"}");
            // This push also carries FirstValue, the item's title. Waiting for "noticias/103.html"
            // shows that the app chose the item by that title.
            screen = app.Screen.WaitFor("noticias/103.html");
            Assert.Contains("== NewsDetailPage", screen);
        }

        [Fact]
        public void NewServiceOpensInTheBrowserWithTheSessionParameters()
        {
            app = AppSession.Start("ana");
            app.Screen.WaitIdle();
            var screen = app.Screen.Do("tap Nuevos servicios");
            screen = app.Screen.WaitFor("Pide a domicilio");
            Assert.Contains("== NewsPageWidget2: Nuevos servicios", screen);
            Assert.Contains("1. Recarga tu celular con puntos", screen);

            // "pick 1 2" picks the second row of the first list. The expected text ends at
            // "idSession=", so the session value that follows is not compared. Latitude and
            // longitude are 0 here even though a position is set.
            Assert.Contains($"[browser] {app.Url}servicios/seguros?IDCuenta=1001&IDPersona=1&IDPrograma=58&id_despliegue=home_principal&Latitud=0&Longitud=0&idSession=",
                Printed(() => app.Screen.Do("pick 1 2")));
        }

        [Fact]
        public void NotificationsNewestFirstAndOpeningOneMarksItRead()
        {
            app = AppSession.Start("ana");
            // The test waits for the Más button and then for idle, so the tap lands on a home that
            // has finished loading.
            app.Screen.WaitFor("[button Más]");
            app.Screen.WaitIdle();
            app.Screen.Do("tap Más");
            // The second row of the Más menu (listaMenus) is the notifications page.
            var screen = app.Screen.Do("pick listaMenus 2");

            Assert.Contains("== NotificationsPage: Notificaciones ==", screen);
            Assert.Contains("1. Nueva misión disponible | Completa la misión Encuesta de satisfacción y gana... | 10/12/2026", screen);
            Assert.Contains("2. ¡Bienvenida a Polar! | Ya puedes redimir tus puntos en el catálogo de pre... | 01/12/2026", screen);

            // Opening the newest notification changes its stateId in the store to 9, while the one
            // not opened keeps 8.
            screen = app.Screen.Do("pick 1 1");
            Assert.Contains("== NotificationDetailPage", screen);
            Assert.Contains("Completa la misión Encuesta de satisfacción y gana 500 puntos.", screen);
            Assert.Equal(9, (int)app.Store.Find("notifications", "notificationId", "0b7e1c2a-4d5f-4a6b-9c8d-1e2f3a4b5c02")["stateId"]);
            Assert.Equal(8, (int)app.Store.Find("notifications", "notificationId", "0b7e1c2a-4d5f-4a6b-9c8d-1e2f3a4b5c01")["stateId"]);

            // Back on the list, the one read shows grey.
            app.Screen.Do("back");
            // The grey shows only in the rows' ColorEstadoVisto, so it is read from the page's
            // view model. The opened row is LightGray and the other stays White.
            var rows = app.Screen.Invoke(() => ((ViewModels.NotificationsPageViewModel)app.Screen.Page.BindingContext).Notifications);
            Assert.Equal(new[] { Xamarin.Forms.Color.LightGray, Xamarin.Forms.Color.White }, rows.Select(n => n.ColorEstadoVisto));

            // Its button opens what it announces.
            app.Screen.Do("pick 1 1");
            // The notification's "Ver más >>" opens the mission it announces.
            app.Screen.Do("tap Ver más >>");
            Assert.Contains("Exhibición Polar en tu tienda", app.Screen.WaitFor("== MissionDetailPage"));
        }
    }
}
