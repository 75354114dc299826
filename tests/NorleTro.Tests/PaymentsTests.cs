/*
 * End-to-end checks of the signed-in member's point movements and help screens, driven through an
 * AppSession whose Screen takes text commands and returns the drawn screen as text, and whose
 * Store holds the server data read back afterwards. Most tests reach their page through Open,
 * which starts the session once and taps the home tile named in Tiles; the help tests start the
 * session themselves. Console output is captured in stdout so share and launcher lines can be
 * asserted, and Scan hands the scanner a QR image through an environment variable. Balances are
 * read from the store under its Gate lock and matched against what the screens print.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    // Codes, transfers, points for money, bills and top-ups paid with points, the help
    // tab, contact us and the help video.
    public class PaymentsTests : IDisposable
    {
        /// <summary>
        /// Member transfer codes: the transfer page refuses the first when the signed-in account
        /// sends it, and it accepts the second as the receiving member's code.
        /// </summary>
        const string AnaCode = "5b1e8a9c-0f3d-4c52-9a0e-2d7f6c1b3a01";
        const string CarlosCode = "9c4d2f10-6a7b-4e83-b1c5-8e2a0d9f4b02";
        /// <summary>
        /// The path is unique to each test instance, so no two instances share a scan image;
        /// Dispose deletes it.
        /// </summary>
        readonly string scan = Path.Combine(Path.GetTempPath(), "norletro-scan-" + Guid.NewGuid().ToString("N") + ".png");
        /// <summary>
        /// Whatever the app writes to the console during a test lands here; console keeps the real
        /// writer so Dispose can put it back.
        /// </summary>
        readonly StringWriter stdout = new StringWriter();
        readonly TextWriter console = Console.Out;
        /// <summary>
        /// Stays null until Open or a test starts the session, which is why Dispose checks it
        /// before disposing.
        /// </summary>
        AppSession app;

        public PaymentsTests()
        {
            // Redirected before any session starts, so nothing the app writes during the test
            // escapes the capture.
            Console.SetOut(stdout);
        }

        public void Dispose()
        {
            app?.Dispose();
            Console.SetOut(console);
            // Environment variables are process-wide, so clearing NORLETRO_SCAN keeps this test's
            // image from reaching a later session.
            Environment.SetEnvironmentVariable("NORLETRO_SCAN", null);
            // Tests that never call Scan leave no file, and File.Delete does nothing for a missing
            // file.
            File.Delete(scan);
        }

        [Fact]
        public void TypedAndScannedCodesAreRedeemedOnce()
        {
            Open("ScanCode");
            // Turning the light on swaps the button to its off label, which is read from the
            // screen this tap returns.
            Assert.Contains("[tap Apagar / Luz]", app.Screen.Do("tap Encender / Luz"));
            app.Screen.Do("tap Escribir / código");
            // The code is typed with spaces around it and still redeems.
            app.Screen.Do("type EdTxtCodigo  POLAR7K2M9Q ");
            app.Screen.Do("tap Enviar");
            var screen = app.Screen.WaitFor("== alert");
            // Worked through: the opening balance of 25000 plus this code's 500 points gives
            // 25500.
            Assert.Contains("¡Código redimido! Se abonaron 500 puntos a tu cuenta. Tu nuevo saldo es 25500.", screen);
            app.Screen.Do("answer OK");
            Assert.Equal(25500, Balance(1001));

            // Leaving the page lets Open enter it again with a scan image waiting, so the alert
            // comes without any tap.
            app.Screen.Do("back");
            Scan("POLARX4T8N2");
            Open("ScanCode");
            screen = app.Screen.WaitFor("== alert");
            // 25500 plus this code's 1000 points gives 26500.
            Assert.Contains("Se abonaron 1000 puntos a tu cuenta. Tu nuevo saldo es 26500.", screen);
            app.Screen.Do("answer OK");

            // Typing the code that was just scanned gets the already-redeemed alert and the
            // balance stays at 26500, so a code counts once whichever way it arrives.
            app.Screen.Do("tap Escribir / código");
            app.Screen.Do("type EdTxtCodigo POLARX4T8N2");
            app.Screen.Do("tap Enviar");
            Assert.Contains("Este código ya fue redimido.", app.Screen.WaitFor("== alert"));
            Assert.Equal(26500, Balance(1001));
        }

        [Fact]
        public void PointsAreTransferredToCarlosByHisQr()
        {
            // The receiver's QR is placed before the page opens, so the scan finds it.
            Scan(CarlosCode);
            Open("ScanTransferPoints");
            app.Screen.Do("tap Transferir ahora");
            var screen = app.Screen.WaitFor("== TransferPoints");
            // Carriage returns are removed so the expected newline-separated block matches
            // whatever line ends the screen uses.
            Assert.Contains("Vas a transferir a\nCarlos Gómez\n" + CarlosCode, screen.Replace("\r", ""));
            // Worked through: 5000 typed as money is shown as 500 points against 25,000 available,
            // the same ten-to-one rate the exchange, bill and top-up tests show.
            app.Screen.Do("type Valor 5000");
            screen = app.Screen.Do("tap Calcular");
            Assert.Contains("puntos disponibles\n25,000\nDinero\n5,000\npuntos\n500", app.Screen.WaitFor("[button Transferir]").Replace("\r", ""));
            app.Screen.Do("tap Transferir");
            screen = app.Screen.WaitFor("Transferencia exitosa");
            Assert.Matches(@"Número de transacción: \d+", screen);

            // The sender loses the 500 points and the receiver, who starts at 8000, gains them.
            Assert.Equal(24500, Balance(1001));
            Assert.Equal(8500, Balance(1002));
            app.Screen.Do("tap Compartir");
            // The shared text is read from the captured console; only the part before the
            // transaction id is compared.
            Assert.Contains("[share] Te he enviado el valor de 500 puntos, el Id de la transacción es: ", stdout.ToString());
        }

        [Fact]
        public void TransferRefusesOwnCodeNoAmountAndMorePointsThanTheBalance()
        {
            Open("ScanTransferPoints");
            app.Screen.Do("tap Escribir / código");
            app.Screen.Do("type EdTxtCodigo " + AnaCode);
            app.Screen.Do("tap Enviar");
            // Sending the signed-in account's own code is refused and the scanner page stays open.
            var screen = app.Screen.WaitFor("no es un QR Valido");
            Assert.Contains("== ScanTransferPoints", screen);

            app.Screen.Do("tap Escribir / código");
            app.Screen.Do("type EdTxtCodigo " + CarlosCode);
            app.Screen.Do("tap Enviar");
            app.Screen.WaitFor("== TransferPoints");
            // An amount of zero leaves the Transferir button off the screen after Calcular.
            app.Screen.Do("type Valor 0");
            screen = app.Screen.Do("tap Calcular");
            Assert.DoesNotContain("[button Transferir]", screen);

            // 300000 pesos would cost 30,000 points, more than the 25000 held, so a popup refuses
            // it.
            app.Screen.Do("type Valor 300000");
            app.Screen.Do("tap Calcular");
            screen = app.Screen.WaitFor("== PopUp_MensajeGenerico");
            Assert.Contains("No tienes puntos suficientes para esta transacción", screen);
            app.Screen.Do("tap Aceptar");
            // After the popup closes there is still no Transferir button, and neither balance has
            // moved.
            Assert.DoesNotContain("[button Transferir]", app.Screen.Text);
            Assert.Equal(25000, Balance(1001));
            Assert.Equal(8000, Balance(1002));
        }

        [Fact]
        public void PointsAreExchangedForMoneyWithACode()
        {
            Open("ChangePointsForMoney");
            app.Screen.Do("type Valor 15000");
            app.Screen.Do("tap ChangePoints");
            app.Screen.WaitFor("[tap Canjear]");
            // 15000 pesos at ten to one is 1,500 points.
            Assert.Contains("puntos\n1,500", app.Screen.Text.Replace("\r", ""));
            app.Screen.Do("tap Canjear");
            var screen = app.Screen.WaitFor("Canjeaste 1,500 puntos que te equivalen a 15,000 pesos");
            // 25000 less the 1,500 points exchanged leaves 23,500.
            Assert.Contains("Ahora tienes estos puntos:\n23,500", screen.Replace("\r", ""));

            JObject exchange;
            // Exactly one exchange record must exist, and its QR code text must stand on its own
            // line of the receipt.
            lock (app.Store.Gate)
            {
                exchange = app.Store.List("canjesDinero").OfType<JObject>().Single();
            }
            Assert.Equal(1500, (double)exchange["Puntos"]);
            Assert.Contains("\n" + (string)exchange["CodigoQR"] + "\n", screen.Replace("\r", ""));
            Assert.Equal(23500, Balance(1001));

            // The second exchange asks for more points than the 23500 left and is refused without
            // touching the balance.
            app.Screen.Do("type Valor 300000");
            app.Screen.Do("tap ChangePoints");
            Assert.Contains("No tienes puntos suficientes para esta transacción", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            Assert.Equal(23500, Balance(1001));
            app.Screen.Do("tap Aceptar");

            // The exchange page also links to the transfer flow.
            app.Screen.Do("tap Transferir puntos");
            app.Screen.WaitFor("== ScanTransferPoints");
        }

        [Fact]
        public void UtilityBillIsLookedUpAndPaidWithPoints()
        {
            Open("PublicServicePay");
            // Category 1 leads to the bill lookup page; the top-up test picks category 4 and gets
            // the top-up page instead.
            app.Screen.Do("pick Categoría 1");
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== ServicioPay");
            // The page is left to settle before its provider picker is opened.
            app.Screen.WaitIdle();
            app.Screen.Do("tap Elije una opción");
            app.Screen.Do("pick 1 1");
            app.Screen.Do("type Número de referencia 4512789630");
            app.Screen.Do("tap Consultar");
            var screen = app.Screen.WaitFor("[button Pagar]");
            // The bill of 85,400 is priced at 8,540 points.
            Assert.Contains("Titular\nAna Pérez\nValor de la factura\n¤85,400\npuntos\n8,540", screen.Replace("\r", ""));

            app.Screen.Do("tap Pagar");
            screen = app.Screen.WaitFor("== ResumPayServices");
            Assert.Contains("Servicio\nEnel Codensa", screen.Replace("\r", ""));
            // 25000 less 8,540 leaves 16,460, both on the receipt and in the store.
            Assert.Contains("puntos redimidos\n8,540\nTotal de puntos restantes\n16,460", screen.Replace("\r", ""));
            Assert.Equal(16460, Balance(1001));
            lock (app.Store.Gate)
            {
                // Bill 1 is marked paid, and the single payment record's code is the one printed
                // on the receipt.
                Assert.True((bool)app.Store.Find("facturasServicio", "IDFactura", 1)["Pagada"]);
                Assert.Contains("Código de pago\n" + (string)app.Store.List("pagosServicio").Single()["CodigoPago"], screen.Replace("\r", ""));
            }
            app.Screen.Do("tap Compartir");
            // The payment code is checked only as PS followed by eight digits.
            Assert.Matches(@"\[share\] Pago factura Energía, Código de pago PS\d{8}, valor pagado: ¤85,400", stdout.ToString());
            app.Screen.Do("tap Descargar");
            // Descargar reports the saved image in the generic popup.
            Assert.Contains("Imagen del pago guardada correctamente", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
        }

        [Fact]
        public void BillNeedsAProviderAndAPendingReference()
        {
            Open("PublicServicePay");
            app.Screen.Do("pick Categoría 1");
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== ServicioPay");
            app.Screen.WaitIdle();
            // A reference typed with no provider chosen is refused before any lookup.
            app.Screen.Do("type Número de referencia 4512789630");
            app.Screen.Do("tap Consultar");
            Assert.Contains("Seleccione el presatador del servicio", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("tap Elije una opción");
            // The search narrows the provider list, so the first entry picked afterwards is a
            // different provider than in the paying test.
            app.Screen.Do("type Buscar air");
            Assert.DoesNotContain("Enel Codensa", app.Screen.Text);
            app.Screen.Do("pick 1 1");
            Assert.Contains("[tap Air-e]", app.Screen.Text);
            app.Screen.Do("tap Consultar");
            // The same reference has no pending bill with this provider, so nothing is charged and
            // the balance stays at 25000.
            Assert.Contains("No encontramos una factura pendiente con esa referencia", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            Assert.Equal(25000, Balance(1001));
        }

        [Fact]
        public void MobileTopUpNeedsOperatorAndValueThenIsPaid()
        {
            Open("PublicServicePay");
            app.Screen.Do("pick Categoría 4");
            app.Screen.Do("tap Continuar");
            app.Screen.WaitFor("== CellularRecharger");
            app.Screen.WaitIdle();
            // With nothing chosen the operator is reported first; the value is asked for only once
            // an operator is picked.
            app.Screen.Do("tap Recargar");
            Assert.Contains("Seleccione un operador", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("pick Operador 1");
            app.Screen.Do("tap Recargar");
            Assert.Contains("seleccione un valor de recarga", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type Número celular 3001234567");
            // A top-up of 20000 costs 2,000 points, leaving 23,000 of the 25000.
            app.Screen.Do("type slider 20000");
            app.Screen.Do("tap Recargar");
            var screen = app.Screen.WaitFor("== ResumPayServices");
            Assert.Contains("Valor pagado\n¤20,000\npuntos redimidos\n2,000\nTotal de puntos restantes\n23,000", screen.Replace("\r", ""));
            Assert.Equal(23000, Balance(1001));
            lock (app.Store.Gate)
            {
                // The single payment record keeps the typed phone number and the code of the first
                // operator in the picker.
                var payment = app.Store.List("pagosServicio").Single();
                Assert.Equal("3001234567", (string)payment["Celular"]);
                Assert.Equal("COMCEL", (string)payment["Operador"]);
            }
            // Closing the receipt, a modal page, leaves for a new home without it.
            Assert.StartsWith("== MainPage: Inicio ==", app.Screen.Do("tap Cerrar"));
        }

        [Fact]
        public void HelpTabListsMenuTenAndEachItemActs()
        {
            // Started here rather than through Open, because the help menu is a tab and not a home
            // tile.
            app = AppSession.Start("ana");
            app.Screen.WaitFor("Productos destacados");
            app.Screen.Do("tap Ayuda");
            var screen = app.Screen.WaitFor("4. Mis solicitudes");
            // The four items must appear in this order, numbered one to four.
            Assert.Contains("1. Escríbenos por WhatsApp | Te respondemos de 8 a.m. a 6 p.m.\n  2. Preguntas frecuentes\n  3. Llámanos | Línea de atención Bogotá\n  4. Mis solicitudes\n", screen.Replace("\r", ""));
            Assert.DoesNotContain("Chat en línea", screen);
            Assert.Contains("Versión 1.0.0", screen);

            app.Screen.Do("pick ItemsView 1");
            // The first item opens an external app link, which shows up in the screen's log rather
            // than on the screen.
            Assert.Contains("[open] whatsapp://send/?phone=+573005550100&text=Hola Polar, necesito ayuda", string.Join("\n", app.Screen.Log));
            app.Screen.Do("pick ItemsView 2");
            // The second item opens a web page under the session's base Url; back returns to the
            // menu.
            Assert.Contains($"[web {app.Url}docs/preguntas]", app.Screen.WaitFor("== WebViewPage: Preguntas frecuentes"));
            app.Screen.Do("back");
            app.Screen.Do("pick ItemsView 3");
            // The call item goes through a launcher that writes its target to the console.
            Assert.Contains("[launcher] tel:6015550100", stdout.ToString());
            app.Screen.Do("pick ItemsView 4");
            // The requests page URL carries account 1001 and program 58 as query values.
            Assert.Contains($"[web {app.Url}docs/solicitudes?cuenta=1001&programa=58]", app.Screen.WaitFor("== WebViewPage: Mis solicitudes"));
        }

        [Fact]
        public void ContactUsNeedsAMessageAndStoresIt()
        {
            Open("ContactPage");
            // Sending with an empty message is refused with the generic popup.
            app.Screen.Do("tap Enviar");
            Assert.Contains("Todos los campos son obligatorios", app.Screen.WaitFor("== PopUp_MensajeGenerico"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type Mensaje Mi pedido no ha llegado");
            app.Screen.Do("tap Enviar");
            var screen = app.Screen.WaitFor("== PopUp_MensajeGenerico");
            // The first stored message is case 1, and the reply goes to the member's stored
            // e-mail.
            Assert.Contains("Recibimos tu mensaje (caso 1). Te responderemos al correo ana@correo.com.", screen);
            app.Screen.Do("tap Aceptar");
            // After a successful send the message editor is empty again.
            Assert.Contains("[editor Mensaje]\n", app.Screen.Text.Replace("\r", ""));
            lock (app.Store.Gate)
            {
                // Exactly one ticket is stored, holding the message text and the account id.
                var ticket = app.Store.List("contactenos").Single();
                Assert.Equal("Mi pedido no ha llegado", (string)ticket["Mensaje"]);
                Assert.Equal(1001, (int)ticket["IDCuenta"]);
            }
        }

        [Fact]
        public void HelpVideoOpensFromTheProfileMenu()
        {
            app = AppSession.Start("ana");
            app.Screen.WaitFor("Productos destacados");
            app.Screen.Do("tap Perfil");
            app.Screen.WaitFor("5. Video de ayuda");
            // The fifth profile menu item opens the help page, whose body is a web page under the
            // session's Url.
            var screen = app.Screen.Do("pick ItemsView 5");
            screen = app.Screen.WaitFor("== HelpPage: Ayuda");
            Assert.Contains($"[web page {app.Url}docs/ayuda]", screen);
        }

        /// <summary>
        /// Returns SaldoPuntos for an account id, read under the store's Gate lock like every store
        /// read in this class.
        /// </summary>
        double Balance(int idCuenta)
        {
            lock (app.Store.Gate)
            {
                return (double)app.Store.Account(idCuenta)["SaldoPuntos"];
            }
        }

        /// <summary>The scanner's camera sees a QR code of the text.</summary>
        void Scan(string text)
        {
            // Error correction level M with 8 pixels per module; the bytes written are a PNG file.
            using var data = new QRCoder.QRCodeGenerator().CreateQrCode(text, QRCoder.QRCodeGenerator.ECCLevel.M);
            File.WriteAllBytes(scan, new QRCoder.PngByteQRCode(data).GetGraphic(8));
            // The variable stays set until Dispose clears it, so each test that uses Scan calls it
            // before the Open that needs the image.
            Environment.SetEnvironmentVariable("NORLETRO_SCAN", scan);
        }

        /// <summary>Signed in as ana (once), the home's tile or button that opens the page.</summary>
        void Open(string page)
        {
            // The first call signs in and waits for home content and an idle screen; later calls
            // reuse the session wherever it stands, so the tile must be reachable from there.
            if (app == null)
            {
                app = AppSession.Start("ana");
                app.Screen.WaitFor("Productos destacados");
                app.Screen.WaitIdle();
            }
            // Tiles maps the page name to the label tapped; a page missing from it throws
            // KeyNotFoundException.
            app.Screen.Do("tap " + Tiles[page]);
            // The page name doubles as the header the screen prints, "== " followed by the name.
            app.Screen.WaitFor("== " + page);
            app.Screen.WaitIdle();
        }

        /// <summary>
        /// Home labels for each page that Open can reach.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, string> Tiles = new()
        {
            ["ScanCode"] = "Escanear código",
            ["ScanTransferPoints"] = "Transferir puntos",
            ["ChangePointsForMoney"] = "Cambiar puntos por dinero",
            ["PublicServicePay"] = "Pago de servicios",
            ["ContactPage"] = "Contáctenos",
        };
    }
}
