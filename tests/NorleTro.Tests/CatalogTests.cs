/*
 * Drives the app end to end through an AppSession, tapping and typing on a text rendering of the
 * screen, and checks both what the screen shows and what the server-side Store holds afterwards.
 * Each test starts through Home or Catalog, which reset the static App state and can seed the
 * Store through an arrange callback before the session starts. Add and Checkout chain the usual
 * steps from catalog to cart to placed order. Console output is captured for each instance so
 * tests can read lines the app writes, such as the browser address. Store reads are made under
 * Store.Gate and return clones.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using NorleTro.Server;
using Xunit;

namespace NorleTro.Tests
{
    // The catalog, the cart, points and mixed-payment orders, the "redeem your points"
    // hub, the order history and the welcome kit.
    public class CatalogTests : IDisposable
    {
        // Icon-font glyphs: the "added" popup's close, a cart line's plus and minus.
        const string CloseAdded = "\uE82A", Plus = "\uE8D7", Minus = "\uE8DA";

        /// <summary>
        /// Kept so Dispose can restore the real console after the test has redirected it.
        /// </summary>
        readonly TextWriter console = Console.Out;
        /// <summary>
        /// Collects everything the app writes to the console during this test; the mixed-payment
        /// tests search it for the "[browser]" line.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        AppSession app;

        public CatalogTests()
        {
            // The writer is wrapped with TextWriter.Synchronized so writes from several threads
            // can share it.
            Console.SetOut(TextWriter.Synchronized(output));
        }

        /// <summary>
        /// Ends the session if a test started one, then puts the console back, so the next test
        /// class writes to the real console again.
        /// </summary>
        public void Dispose()
        {
            // The null check covers a test that failed before Home assigned the session.
            app?.Dispose();
            Console.SetOut(console);
        }

        /// <summary>
        /// Program 58 is the program whose flags and menus the arrange callbacks change; it is the
        /// one the signed-in member's screens follow in these tests.
        /// </summary>
        static JObject Program58(Store store) => store.Program(58);

        /// <summary>Signed in (as ana unless named) on the home tab; the cart, the chosen address and the passed security questions start empty, as in a new process.</summary>
        string Home(Action<Store> arrange = null, string loaded = "Productos destacados", string user = "ana")
        {
            // App keeps cart, address, contact and validation state in static members, which
            // outlive one session in the same process; clearing them stops a cart or a passed
            // security check from one test leaking into the next.
            App.Cart = null;
            App.CurrentIDDireccion = null;
            App.CurrentEditContacto = null;
            App.CurrentIDContacto = null;
            App.PassedValidation = false;
            // The arrange callback edits the Store before the app starts, so the first screens
            // already load the edited data.
            app = AppSession.Start(signedInAs: user, arrange: arrange);
            // Waiting for the featured-awards heading and then for idle means the home has
            // finished its loads before the caller reads Screen.Text.
            app.Screen.WaitFor(loaded);
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }

        /// <summary>The Catálogo tab, then a category's awards.</summary>
        string Catalog(string category = "Todos los premios", Action<Store> arrange = null)
        {
            Home(arrange);
            app.Screen.Do("tap Catálogo");
            // "4. Bonos" is the last of the four categories, so seeing it means the category list
            // is complete.
            app.Screen.WaitFor("4. Bonos");
            app.Screen.Do("tap " + category);
            // Any numbered item means the award list has started rendering; the WaitIdle after it
            // lets the whole list settle.
            app.Screen.WaitFor("1. ");
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }

        /// <summary>From the catalog: opens the n-th award, adds it (quantity raised by "more" taps) and closes the popup.</summary>
        string Add(int n, int more = 0)
        {
            // Picks item n of the first list on the catalog page, which holds the awards.
            app.Screen.Do($"pick 1 {n}");
            app.Screen.WaitFor("== ProductDetailPage");
            for (int i = 0; i < more; i++)
            {
                // Each tap raises the quantity on the detail page by one before adding, so more: 1
                // adds two units.
                app.Screen.Do("tap OnClickToAddItem");
            }
            var screen = app.Screen.Do("tap Agregar al carrito");
            // The popup only appears when the add succeeds; on a refusal (limit or balance) the
            // alert is left open and its text returned for the caller to check.
            if (screen.Contains("Agregaste un producto"))
            {
                app.Screen.Do("tap " + CloseAdded);
            }
            return screen;
        }

        /// <summary>The screen holds the lines (as they read, one under another).</summary>
        static void Shows(string screen, string lines) => Assert.True(screen.Replace("\r", "").Contains(lines), "not found:\n" + lines + "\nin:\n" + screen);

        // The items of the lists on screen, without the award's picture.
        static string[] Items(string screen) => Regex.Matches(screen.Replace("\r", ""), @"^  \d+\. (?:\[image [^\]]+\] \| )?(.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Returns a deep clone taken under the Store's lock, so the test reads a fixed snapshot;
        /// it is null when no order has that id.
        /// </summary>
        JObject Order(int id)
        {
            lock (app.Store.Gate)
            {
                return (JObject)app.Store.Find("pedidos", "IDPedido", id)?.DeepClone();
            }
        }

        double Balance(int idCuenta = 1001)
        {
            lock (app.Store.Gate)
            {
                // The balance is stored as a number that may carry a fraction, so it is read as
                // double.
                return (double)app.Store.Account(idCuenta)["SaldoPuntos"];
            }
        }

        /// <summary>From the cart, through checkout with both boxes ticked.</summary>
        string Checkout(string pay)
        {
            app.Screen.Do("tap " + pay);
            // Waiting for the street of the default address means the checkout page has loaded its
            // address.
            var screen = app.Screen.WaitFor("Calle 100 # 15-20");
            // Continuar must stay disabled until both boxes are ticked; the two taps below enable
            // it.
            Assert.Contains("[button Continuar] (disabled)", screen);
            app.Screen.Do("tap checkBoxStatus");
            app.Screen.Do("tap checkBoxTYC");
            return app.Screen.Do("tap Continuar");
        }

        [Fact]
        public void CategoriesListTheirAwardsAndTheCatalogIsSearchedAndSorted()
        {
            Home();
            var screen = app.Screen.Do("tap Catálogo");
            screen = app.Screen.WaitFor("4. Bonos");
            // Only the text before the first " | " of each item is compared, which drops anything
            // rendered after the category name.
            Assert.Equal(new[] { "Todos los premios", "Tecnología", "Hogar", "Bonos" }, Items(screen).Select(s => s.Split(" | ")[0]));

            screen = app.Screen.Do("tap Tecnología");
            screen = app.Screen.WaitFor("4. [image premio108.png] | Cámara");
            Assert.Contains("== CatalogPage: Tecnología ==", screen);
            Assert.Equal(new[] { "Audífonos | 4,500 puntos", "Parlante | 6,000 puntos", "Reloj | 30,000 puntos", "Cámara | 15,000 puntos" }, Items(screen));

            app.Screen.Do("back");
            app.Screen.Do("tap Todos los premios");
            screen = app.Screen.WaitFor("8. [image premio108.png] | Cámara");
            Assert.Equal(8, Items(screen).Length);

            // The search ignores accents and case.
            screen = app.Screen.Do("type Busca productos CAMARA");
            Assert.Equal(new[] { "Cámara | 15,000 puntos" }, Items(screen));
            screen = app.Screen.Do("type Busca productos xyz");
            Assert.Contains("No se encontraron resultados para: xyz", screen);
            screen = app.Screen.Do("tap Aceptar");
            // Accepting the no-results alert restores the full list of eight.
            Assert.Equal(8, Items(screen).Length);

            app.Screen.Do("tap OrderCommand");
            // The sort is chosen through a picker that OrderCommand opens; "answer" selects its
            // option.
            var sorted = Items(app.Screen.Do("answer puntos Menor a Mayor"));
            Assert.Equal("Bono de cine | 1,200 puntos", sorted.First());
            Assert.Equal("Reloj | 30,000 puntos", sorted.Last());
            app.Screen.Do("tap OrderCommand");
            sorted = Items(app.Screen.Do("answer puntos Mayor a Menor"));
            Assert.Equal("Reloj | 30,000 puntos", sorted.First());
            app.Screen.Do("tap OrderCommand");
            sorted = Items(app.Screen.Do("answer Nombre Ascendente A-Z"));
            // Name order puts accented "Audífonos" before "Bono de cine", so the ordering compares
            // letters regardless of the accent.
            Assert.Equal(new[] { "Audífonos", "Bono de cine", "Bono de mercado" }, sorted.Take(3).Select(s => s.Split(" | ")[0]));
            app.Screen.Do("tap OrderCommand");
            sorted = Items(app.Screen.Do("answer Nombre Descendente Z-A"));
            Assert.StartsWith("Reloj", sorted.First());
            Assert.StartsWith("Audífonos", sorted.Last());
        }

        [Fact]
        public void AwardWithARedemptionParameterGoesToTheCartOnceTheParameterIsValid()
        {
            Catalog();
            app.Screen.Do("pick 1 3");
            var screen = app.Screen.WaitFor("== ProductDetailPage");
            Shows(screen, "Bono de cine\n1,200 puntos\nCelular:");

            // The award's parameter here is a mobile number; an empty field and then a short one
            // are each refused with an alert before any add.
            Assert.Contains("El campo se encuentra vacío", app.Screen.Do("tap Agregar al carrito"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type entry 123");
            Assert.Contains("Ingresa un celular de 10 dígitos que empiece por 3", app.Screen.Do("tap Agregar al carrito"));
            app.Screen.Do("tap Aceptar");

            // Ten digits starting with 3 pass; the OnClickToAddItem tap makes the quantity two.
            app.Screen.Do("type entry 3001234567");
            app.Screen.Do("tap OnClickToAddItem");
            screen = app.Screen.Do("tap Agregar al carrito");
            Assert.Contains("Agregaste un producto", screen);
            screen = app.Screen.Do("tap " + CloseAdded);
            // The cart badge on the toolbar shows the units, two here.
            Assert.Contains("[tool Qr] 2", screen);

            screen = app.Screen.Do("tap carrito");
            Assert.Contains("== ShoppingCartPage", screen);
            Assert.Contains("Bono de cine", screen);
            Assert.Contains("Pagar con puntos 2,400 puntos", screen);
            // The cart's string form starts with the award id and the quantity and ends with the
            // number typed as the redemption parameter.
            Assert.Equal("103_2_0_1_3001234567", App.Cart.GetStringProducts());
        }

        [Fact]
        public void AddingChecksTheItemLimitAndThePointsTheCartNeeds()
        {
            Catalog(arrange: store =>
            {
                // The limit is set to two items per order with its own message, and the balance to
                // 10,000, so both checks can be hit.
                Program58(store)["MaximoItemsRedencion"] = 2;
                Program58(store)["MensajeErrorMaximoItemsRedencion"] = "Solo puedes redimir 2 productos por pedido.";
                store.Account(1001)["SaldoPuntos"] = 10000;
            });

            // Not enough points: (price x quantity + cart) x the share paid in points (0.3) must stay under the balance.
            app.Screen.Do("pick 1 7");
            app.Screen.Do("tap OnClickToAddItem");
            // Award 7 costs 30,000; two units make 60,000, of which 30% is 18,000, against 10,000
            // in the balance: 8,000 short.
            Assert.Matches(@"Te faltan 8,?000[.\d]* puntos para redimir este premio", app.Screen.Do("tap Agregar al carrito"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("back");

            // Two units fill the cart; the quantity can't go past the limit, nor can another award be added.
            Add(1, more: 1);
            // Two units of award 1 are already the limit, so raising the quantity on the detail
            // page is refused.
            Assert.Contains("Solo puedes redimir 2 productos por pedido.", app.Screen.Do("tap OnClickToAddItem"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("back");
            // A different award is refused too, since the cart already holds two units.
            Assert.Contains("Solo puedes redimir 2 productos por pedido.", Add(2));
            // After both refusals the cart still holds one line of two units.
            Assert.Equal(new[] { 2 }, App.Cart.Items.Select(i => i.Amount));
        }

        [Fact]
        public void CartChangesQuantitiesAndRefusesMoreThanTheBalanceInPointsOnly()
        {
            Catalog();
            Add(1);
            var screen = app.Screen.Do("tap carrito");
            Assert.Contains("Pagar con puntos 4,500 puntos", screen);
            // The line shows its quantity beside the total.
            screen = app.Screen.Do("tap 1 " + Plus);
            Assert.Contains("Pagar con puntos 9,000 puntos", screen);
            // The line reads the unit price, then minus, quantity and plus.
            Assert.Contains(" | 4,500 puntos | [tap \uE8DA] | 2 | [tap \uE8D7]", Items(screen)[0]);
            Assert.Contains("Pagar con puntos 13,500 puntos", app.Screen.Do("tap 1 " + Plus));
            screen = app.Screen.Do("tap 1 " + Minus);
            Assert.Contains("Pagar con puntos 9,000 puntos", screen);
            Assert.EndsWith(" | 2 | [tap \uE8D7]", Items(screen)[0]);
            app.Screen.Do("tap 1 " + Minus);
            screen = app.Screen.Do("tap 1 " + Minus);
            // Taking the last unit out removes the line, and the cart page shows its empty
            // message.
            Assert.Contains("No has hecho pedidos aún", screen);
            Assert.Empty(App.Cart.Items);

            // Android's back does not leave the cart; "Pedir ya" goes to the catalog.
            Assert.StartsWith("== ShoppingCartPage", app.Screen.Do("back"));
            app.Screen.Do("tap Pedir ya");
            app.Screen.WaitFor("4. Bonos");
            app.Screen.Do("tap Todos los premios");
            app.Screen.WaitFor("8. [image premio108.png] | Cámara");

            // 26,000 points against 25,000: only points and money, unless the box is cleared.
            Add(6);
            app.Screen.Do("back");
            Add(4);
            screen = app.Screen.Do("tap carrito");
            Assert.Contains("[check check] on", screen);
            Assert.Contains("Pagar con puntos y dinero", screen);
            app.Screen.Do("tap check");
            // With the box cleared the cart tries points only and refuses the shortfall.
            Assert.Contains("Saldo insuficiente", app.Screen.Do("tap Pagar con puntos"));
        }

        [Fact]
        public void SecurityQuestionsGuardTheCartAndAnSmsCodeTheCheckout()
        {
            // Dratafen's rules and luis's questions (two right answers of three needed), on ana.
            Catalog(arrange: store =>
            {
                // These three flags switch on a code check before redeeming and the security
                // questions, with the minimum of right answers, taken from program 71.
                foreach (var flag in new[] { "AutorizadorDeCodigoParaRedimirPremio", "RequierePreguntasParaRedemir", "ValidacionIdentidadNoMinimoRptasCorrectas" })
                {
                    Program58(store)[flag] = store.Program(71)[flag];
                }
                // The questions of account 1003 are moved to account 1001 so the signed-in member
                // is asked them.
                foreach (var question in store.Where("preguntasSeguridad", "IDCuenta", 1003))
                {
                    question["IDCuenta"] = 1001;
                }
            });
            app.Screen.Do("pick 1 1");
            app.Screen.WaitFor("== ProductDetailPage");
            // Each attempt opens the question popup by adding to the cart, picks one answer for
            // each question and submits on the last; it returns the screen once idle, or an empty
            // string if it never settles.
            string Answer(params int[] picks)
            {
                app.Screen.Do("tap Agregar al carrito");
                app.Screen.WaitFor("== popup SecurityPage");
                for (int i = 0; i < picks.Length; i++)
                {
                    app.Screen.Do("pick MyListView0 " + picks[i]);
                    app.Screen.Do(i < picks.Length - 1 ? "tap Siguiente" : "tap Validar Respuestas");
                }
                return app.Screen.WaitIdle() ? app.Screen.Text : "";
            }
            // This set of answers fails; the alert is shown and nothing reaches the cart.
            Assert.Contains("Debe contestar las preguntas correctamente para poder continuar", Answer(2, 2, 1));
            app.Screen.Do("tap Aceptar");
            // Cart may still be null here, since Home cleared it and no add succeeded.
            Assert.Null(App.Cart?.Items.FirstOrDefault());
            Assert.Contains("Agregaste un producto", Answer(2, 1, 2));
            app.Screen.Do("tap " + CloseAdded);

            app.Screen.Do("tap carrito");
            // The code check comes at payment: an SMS is announced before the code page opens.
            Assert.Contains("Te hemos enviado un SMS para que continues el proceso de redención", app.Screen.Do("tap Pagar con puntos"));
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("== RecoveryCodePage");
            // The code is fetched through a helper in SessionTests by the member's mobile number
            // and typed into the code page.
            app.Screen.Do("type Código " + SessionTests.CodeSentTo(app, "3001234567"));
            app.Screen.Do("tap Validar");
            app.Screen.WaitFor("Calle 100 # 15-20");
            app.Screen.Do("tap checkBoxStatus");
            app.Screen.Do("tap checkBoxTYC");
            app.Screen.Do("tap Continuar");
            Assert.Contains("número de pedido: 5002", app.Screen.WaitFor("== popup PopUp_CompletePurchase"));
            // 25,000 minus the 4,500 award leaves 20,500.
            Assert.Equal(20500, Balance());
        }

        [Fact]
        public void CartItemIsEditedFromItsDetail()
        {
            Catalog();
            Add(1);
            app.Screen.Do("tap carrito");
            var screen = app.Screen.Do("tap premio101");
            Assert.Contains("== PopUp_productDetailPage ==", screen);
            Shows(screen, "Audífonos\n4,500 puntos");
            app.Screen.Do("tap +");
            Assert.Contains("Agregaste un producto", app.Screen.Do("tap Agregar al carrito"));
            app.Screen.Do("tap " + CloseAdded);
            Assert.Equal(3, App.Cart.Items.Single().Amount);
            app.Screen.Do("tap Cerrar");
            screen = app.Screen.WaitFor("== ShoppingCartPage");
            Assert.Contains("Pagar con puntos 13,500 puntos", screen);
        }

        [Fact]
        public void PointsOrderIsPlacedAndTheServerTakesThePoints()
        {
            Catalog();
            // Two units of award 1 cost 9,000 points.
            Add(1, more: 1);
            app.Screen.Do("tap carrito");
            var screen = Checkout("Pagar con puntos");
            screen = app.Screen.WaitFor("== popup PopUp_CompletePurchase");
            Assert.Contains("Se redimió correctamente y se generó el número de pedido: 5002", screen);
            // 25,000 minus 9,000 gives 16,000, shown in the popup and then checked in the Store.
            Assert.Contains("Nuevo saldo: 16,000", screen);
            Assert.Contains("Audífonos / Cantidad: 2", screen);

            // The seed already holds order 5001, so the first order placed in a test gets 5002.
            var order = Order(5002);
            Assert.Equal(1001, (int)order["IDCuenta"]);
            Assert.Equal("Registrado", (string)order["Estado"]);
            Assert.Equal(9000, (double)order["PuntosRedimidos"]);
            Assert.Equal("Calle 100 # 15-20, Bogotá", (string)order["Direccion"]);
            Assert.Equal(new[] { "101x2" }, order["Items"].Select(i => $"{i["IDPremio"]}x{i["Cantidad"]}"));
            Assert.Equal(16000, Balance());
            // A placed order empties the cart.
            Assert.Null(App.Cart.Items.FirstOrDefault());

            app.Screen.Do("tap Aceptar");
            // Leaving the popup asks a question; answering Cancelar and then Continuar ends on the
            // order history.
            app.Screen.Do("answer Cancelar");
            screen = app.Screen.Do("tap Continuar");
            screen = app.Screen.WaitFor("Pedido: 5002");
            Assert.Contains("== ExpensesPage: Mis Redenciones ==", screen);
        }

        [Fact]
        public void CheckoutWithoutAddressOrContactLetsTheMemberAddThem()
        {
            Catalog(arrange: store =>
            {
                // With no addresses and no contacts the checkout has nothing to preselect.
                store.List("direcciones").Clear();
                store.List("contactos").Clear();
            });
            Add(1);
            app.Screen.Do("tap carrito");
            app.Screen.Do("tap Pagar con puntos");
            var screen = app.Screen.WaitFor("== CheckoutPage");
            app.Screen.WaitIdle();
            screen = app.Screen.Text;
            Assert.Contains("No tienes una dirección de envío registrada", screen);
            // The missing address is shown as a notice on the page, not as a popup, and Continuar
            // stays disabled.
            Assert.DoesNotContain("== popup", screen);
            Assert.Contains("[button Continuar] (disabled)", screen);
            Assert.Contains("== MyAddresses", app.Screen.Do("tap Cambiar dirección"));

            // The address added and picked shows on the checkout, without the notice.
            app.Screen.Do("tap Agregar dirección");
            app.Screen.WaitFor("== AddressCreate");
            app.Screen.WaitIdle();
            // Department, city and address type are picked by position from their lists; the city
            // this gives is the one the checkout shows afterwards.
            app.Screen.Do("pick Departamento 1");
            app.Screen.Do("pick Ciudad 2");
            app.Screen.Do("pick Tipo de dirección 1");
            app.Screen.Do("type Dirección Calle 50 # 40-10");
            app.Screen.Do("type Barrio Centro");
            app.Screen.Do("tap Guardar dirección");
            app.Screen.WaitFor("1. Calle 50 # 40-10");
            app.Screen.Do("pick Direcciones 1");
            app.Screen.Do("tap Continuar");
            screen = app.Screen.WaitFor("Itagüí - Antioquia");
            // The picked address replaces the notice, with its street then city and department.
            Assert.Contains("Dirección de envío\nCalle 50 # 40-10\nItagüí - Antioquia", screen.Replace("\r", ""));
            Assert.DoesNotContain("No tienes una dirección", screen);
        }

        [Fact]
        public void MixedPaymentClampsThePointsAddsTheFeesAndLeavesTheOrderUnpaid()
        {
            Catalog();
            Add(7);
            app.Screen.Do("tap carrito");
            var screen = Checkout("Pagar con puntos y dinero");
            // Waiting for the money figure means the mixed-payment page has computed its first
            // amounts.
            screen = app.Screen.WaitFor("261,225");
            Assert.Contains("== MixedPayment: Pago mixto ==", screen);
            // At least 30% of 30,000 (+10), at most the balance; money: the rest at 10 pesos a point,
            // its 19% tax, a 3.49% + 900 fee and the fee's 19% tax.
            Shows(screen, "[entry Puntos a pagar] 9,010\n");
            Shows(screen, "Dinero\n261,225\n");
            // 40,000 is above the 25,000 balance, so the entry is clamped to the balance and the
            // money drops to match.
            screen = app.Screen.Do("type Puntos a pagar 40000");
            Shows(screen, "[entry Puntos a pagar] 25,000\n");
            Shows(screen, "Dinero\n63,043\n");
            screen = app.Screen.Do("type Puntos a pagar 20000");
            Shows(screen, "[entry Puntos a pagar] 20,000\n");
            // With 20,000 points, 10,000 points remain: 100,000 pesos, 119,000 with tax, a fee of
            // about 4,153 plus 900 and its tax of about 960, about 125,013 in all.
            Shows(screen, "Dinero\n125,013\n");

            screen = app.Screen.Do("tap Continuar");
            screen = app.Screen.WaitFor("== SucessFulMixPayPage");
            Assert.Contains("Se ha registrado el pedido número 5002, el cual se encuentra en estado Pendiente de pago.", screen);
            Assert.Contains("125,013 COP", screen);
            var order = Order(5002);
            // The order is stored with state id 2, which the screen names Pendiente de pago.
            Assert.Equal(2, (int)order["IDEstado"]);
            Assert.Equal(20000, (double)order["PuntosRedimidos"]);
            Assert.Equal(125013, (double)order["ValorEnDinero"]);
            // The points part is taken at once: 25,000 minus 20,000 leaves 5,000.
            Assert.Equal(5000, Balance());

            // The payment page the app opens answers that nothing was paid; the order stays pending.
            app.Screen.Do("tap Ir a pagar");
            // The app writes the address it opens in the browser as a "[browser]" line on the
            // console; the first such line is taken.
            var url = Regex.Match(output.ToString(), @"\[browser\] (\S+)").Groups[1].Value;
            Assert.Contains("pagos/Pasarela?idPedido=5002", url);
            using (var http = new HttpClient())
            {
                // The gateway address is fetched directly and its JSON "estado" read; the request
                // blocks on Result.
                Assert.Equal("NO_PAGADO", (string)JObject.Parse(http.GetStringAsync(url).Result)["estado"]);
            }
            // The order is read again, after the gateway call, and its state is still pending.
            Assert.Equal("Pendiente de pago", (string)Order(5002)["Estado"]);
            // Back goes on to the orders.
            Assert.StartsWith("== ExpensesPage", app.Screen.Do("back"));
        }

        [Fact]
        public void MixedPaymentNeedsTheMinimumInMoney()
        {
            // A balance of 29,500 lets the points cover all but 500 of the 30,000 award.
            Catalog(arrange: store => store.Account(1001)["SaldoPuntos"] = 29500);
            Add(7);
            app.Screen.Do("tap carrito");
            Checkout("Pagar con puntos y dinero");
            app.Screen.WaitFor("== MixedPayment");
            app.Screen.WaitIdle();
            var screen = app.Screen.Do("type Puntos a pagar 29500");
            Shows(screen, "[entry Puntos a pagar] 29,500\n");
            // The money left is below the minimum the next alert states.
            Shows(screen, "Dinero\n7,735\n");
            Assert.Contains("El pago mínimo en en dinero es de 10,000", app.Screen.Do("tap Continuar"));
            // The refusal places no order, so 5002 does not exist.
            Assert.Null(Order(5002));
        }

        [Fact]
        public void RedeemHubOffersItsShortcutsAndFeaturedAwards()
        {
            // Nine shortcuts, of which eight show; an award listed twice shows once.
            Home(store =>
            {
                // The shortcut list of the first access menu of program 58.
                var shortcuts = (JArray)Program58(store)["MenusAcceso"][0]["SubMenuSeccion"]["SubMenus"];
                for (int i = 0; i < 5; i++)
                {
                    // Five clones of the second shortcut make nine in all; the hub is expected to
                    // show the first eight.
                    shortcuts.Add(shortcuts[1].DeepClone());
                }
                // A second copy of the same award goes into the award list, to check that it is
                // listed once.
                store.List("premios").Add(store.Find("premios", "NombreCorto", "Bono de cine").DeepClone());
            });
            var screen = app.Screen.Do("tap Redimir");
            screen = app.Screen.WaitFor("Destacados");
            Assert.Contains("== RedimirTusPuntos: Redimir tus puntos ==", screen);
            // Eight shortcuts, the second one repeated five times at the end, followed by the
            // three featured awards.
            Assert.Equal(new[] { "[tap Catálogo]", "[tap Pago de servicios]", "[tap Transferir puntos]", "[tap Puntos por dinero]", "[tap Pago de servicios]", "[tap Pago de servicios]",
                "[tap Pago de servicios]", "[tap Pago de servicios]", "[tap Audífonos 4,500 puntos]", "[tap Cafetera 8,200 puntos]", "[tap Bono de cine 1,200 puntos]" }, Items(screen));

            screen = app.Screen.Do("tap Cafetera 8,200 puntos");
            screen = app.Screen.WaitFor("== ProductDetailPage");
            Shows(screen, "Cafetera\n8,200 puntos");
            app.Screen.Do("back");
            app.Screen.Do("tap Catálogo");
            // The Catálogo shortcut switches to the catalog tab rather than pushing a page.
            screen = app.Screen.WaitFor("tabs: Inicio | [Catálogo]");
            Assert.Contains("== CategoryCatalogPage", screen);
            app.Screen.Do("tap Todos los premios");
            app.Screen.WaitFor("1. ");
            app.Screen.WaitIdle();
            // The duplicated award shows once in the full catalog as well.
            Assert.Single(Items(app.Screen.Text), i => i.StartsWith("Bono de cine"));
        }

        [Fact]
        public void OrderHistoryShowsEachOrderWithItsDetailAndRetriesAPendingPayment()
        {
            // A pending mixed-payment order is seeded beside the seed's delivered order 5001, so
            // the history holds one of each state.
            Home(store => store.List("pedidos").Add(new JObject
            {
                ["IDPedido"] = 5002, ["IDCuenta"] = 1001, ["Fecha"] = new DateTime(2026, 12, 1, 8, 0, 0), ["IDEstado"] = 2, ["Estado"] = "Pendiente de pago",
                ["PuntosRedimidos"] = 20000, ["ValorEnDinero"] = 125013, ["Direccion"] = "Calle 100 # 15-20, Bogotá", ["PersonaReclama"] = "Ana Pérez",
                ["Items"] = new JArray(new JObject { ["IDPremio"] = 107, ["Nombre"] = "Reloj inteligente", ["Cantidad"] = 1, ["PuntosXUnidad"] = 30000, ["CodigoQR"] = "PREMIO-107-1A2B3C4D" })
            }));
            app.Screen.Do("tap Mi cuenta");
            app.Screen.WaitFor("Mis Redenciones");
            app.Screen.Do("tap Mis Redenciones");
            var screen = app.Screen.WaitFor("Pedido: 5001");
            // The list runs newest first, so the seeded order is first.
            Assert.Contains("1. 01 Dec 2026 | Reloj inteligente | Pedido: 5002 | Cantidad: 1 | Pendiente de pago", screen);
            Assert.Contains("2. 20 Nov 2026 | Bono de cine | Pedido: 5001 | Cantidad: 1 | Entregado", screen);

            screen = app.Screen.Do("pick LstOrders 2");
            screen = app.Screen.WaitFor("== ExpensesDetailPageV2");
            Assert.Contains("Estado: Entregado", screen);
            Assert.Contains("Direccion: Calle 100 # 15-20, Bogotá", screen);
            Assert.Contains("CINE-5001-7Q2M", screen);
            // A delivered order offers no payment retry; the detail shows its state, address and
            // the item's QR code.
            Assert.DoesNotContain("Reintentar pago", screen);
            app.Screen.Do("back");

            app.Screen.Do("pick LstOrders 1");
            screen = app.Screen.WaitFor("Reintentar pago");
            Assert.Contains("Valor en dinero: 125,013", screen);
            // The retry opens the same gateway address as the mixed-payment checkout, written to
            // the console.
            app.Screen.Do("tap Reintentar pago");
            Assert.Matches(@"\[browser\] \S+/pagos/Pasarela\?idPedido=5002", output.ToString());
        }

        [Fact]
        public void WelcomeKitGiftIsChosenAndOrdered()
        {
            // The seed offers elena the kit.
            var screen = Home(loaded: "Escoger mi regalo", user: "elena");
            Assert.Contains("¡Te tenemos un regalito!", screen);
            app.Screen.Do("tap Escoger mi regalo");
            screen = app.Screen.WaitFor("== WelcomeKitPage");
            screen = app.Screen.WaitFor("Bono de cine");
            app.Screen.Do("pick 1 3");
            screen = app.Screen.WaitFor("== DetalleProductoWK");
            Assert.Contains("Celular:", screen);
            screen = app.Screen.Do("tap Redimir");
            // The kit's detail checks the mobile number the same way as the catalog detail.
            Assert.Contains("Ingresa un celular de 10 dígitos que empiece por 3", screen);
            app.Screen.Do("tap Aceptar");

            // A one-item cart goes to checkout, where nothing needs ticking.
            app.Screen.Do("type Celular: 3007654321");
            screen = app.Screen.Do("tap Redimir");
            screen = app.Screen.WaitFor("== CheckoutPage");
            Assert.Contains("3007654321", screen);
            // Continuar is tapped at once, with no boxes ticked first.
            app.Screen.Do("tap Continuar");
            screen = app.Screen.WaitFor("== popup PopUp_CompletePurchase");
            Assert.Contains("número de pedido: 5002", screen);
            var order = Order(5002);
            Assert.Equal("103_1", $"{order["Items"][0]["IDPremio"]}_{order["Items"][0]["Cantidad"]}");
            // The item's redemption data begins with 1 and the typed number.
            Assert.StartsWith("1_3007654321", (string)order["Items"][0]["DatosRedencion"]);
            Assert.Equal(3800, Balance(1006));
            // Ordered: the kit is offered no more.
            Assert.Null(app.Store.Person(6)["Flags"]["MostrarWelcomeKit"]);
        }
    }
}
