/*
 * Each test signs ana in, opens the receipts form (concept 52) or the product-code form (any other
 * concept, here 54) through OpenBills, fills it with "pick", "type" and "tap" commands, and checks
 * both the screen and the store's "facturas" list. The constructor writes a small photo file and
 * points NORLETRO_PHOTO at it, and sets NORLETRO_POSITION as the device position. Dispose clears
 * both variables and deletes the file, since environment variables are shared by the whole
 * process. The seed holds two receipts, so a refused submission leaves the count at 2.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    // A receipt or a product code is submitted with its photo; the receipts list and a
    // receipt's detail.
    public class BillsTests : IDisposable
    {
        /// <summary>
        /// A new name for each test instance, so files from different tests never clash.
        /// </summary>
        readonly string photo = Path.Combine(Path.GetTempPath(), "norletro-factura-" + Guid.NewGuid().ToString("N") + ".jpg");
        AppSession app;

        public BillsTests()
        {
            // 1500 bytes counting up and wrapping at 256 (i = 300 gives byte 44); the upload test
            // compares them byte for byte with what the server serves.
            File.WriteAllBytes(photo, Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray());
            // A latitude,longitude pair; WithoutLocationNoPhotoIsTaken clears it to leave the app
            // with no position.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", "4.7364,-74.0871");
            Environment.SetEnvironmentVariable("NORLETRO_PHOTO", photo);
        }

        public void Dispose()
        {
            app?.Dispose();
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", null);
            Environment.SetEnvironmentVariable("NORLETRO_PHOTO", null);
            File.Delete(photo);
        }

        [Fact]
        public void ReceiptIsSubmittedAndShowsInTheListWithItsDetail()
        {
            OpenBills(52);
            // The first campaign becomes IDCampania 1, and the second establishment becomes
            // IDPersonaEstablecimiento 302 in the stored receipt.
            app.Screen.Do("pick Selecciona la campaña 1");
            app.Screen.Do("pick Selecciona el establecimiento 2");
            // Types FV-20931 into the entry whose placeholder is "Ej. FV-12345".
            app.Screen.Do("type Ej. FV-12345 FV-20931");
            app.Screen.Do("type Valor total de la compra 85000");
            // Cámara takes the photo from NORLETRO_PHOTO and opens SaveBillPage, where Aceptar
            // submits.
            app.Screen.Do("tap Cámara");
            app.Screen.WaitFor("== SaveBillPage");
            app.Screen.Do("tap Aceptar");
            var screen = app.Screen.WaitFor("Tu factura fue cargada y será validada");
            screen = app.Screen.Do("tap Aceptar");
            // After the confirmation the form is back with no campaign and no number; "\r" is
            // removed so the check also holds for Windows line ends.
            Assert.Contains("[picker Selecciona la campaña]\n", screen.Replace("\r", ""));
            Assert.Contains("[entry Ej. FV-12345]\n", screen.Replace("\r", ""));

            string link;
            lock (app.Store.Gate)
            {
                // The new receipt is found by its image id 7003.
                var bill = app.Store.List("facturas").OfType<JObject>().Single(f => (int)f["IDImagen"] == 7003);
                Assert.Equal(1001, (int)bill["IDCuenta"]);
                Assert.Equal("FV-20931", (string)bill["DataAuxiliar"]["NumeroFactura"]);
                Assert.Equal("85000", (string)bill["DataAuxiliar"]["TotalCompra"]);
                Assert.Equal(302, (int)bill["DataAuxiliar"]["IDPersonaEstablecimiento"]);
                Assert.Equal(1, (int)bill["DataAuxiliar"]["IDCampania"]);
                link = (string)bill["URLImagen"];
            }
            using (var http = new System.Net.Http.HttpClient())
            {
                // The image link sits under the server's base URL, and the bytes it serves equal
                // the photo file.
                Assert.Equal(app.Url + "facturas/7003.jpg", link);
                Assert.Equal(File.ReadAllBytes(photo), http.GetByteArrayAsync(link).Result);
            }

            screen = app.Screen.Do("tap Mis facturas");
            Assert.Contains("== BillsPage: Listado de facturas ==", screen);
            // A pattern because the new receipt carries today's date; it lists first, under review
            // with 0 points, ahead of the seed's receipts.
            Assert.Matches(@"1\. \d\d/\d\d/\d{4} \| ID \| 7003 \| En validación \| 0 \| puntos", screen);
            Assert.Contains("3. 15/11/2026 | ID | 7001 | Aprobada | 1,200 | puntos", screen);

            // The first entry is the receipt just sent.
            screen = app.Screen.Do("pick 1 1");
            Assert.Contains("== DetailBillsPage: Detalle de factura ==", screen);
            Assert.Contains("Tu factura está en revisión", screen);
        }

        [Fact]
        public void RequiredFieldsAndTheReceiptNumberAreChecked()
        {
            OpenBills(52);
            // With no campaign chosen, Cámara shows the campaign message and the form stays open;
            // Cerrar closes the message.
            var screen = app.Screen.Do("tap Cámara");
            Assert.Contains("Selecciona la campaña", screen);
            Assert.DoesNotContain("SaveBillPage", screen);
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("pick Selecciona la campaña 2");
            app.Screen.Do("pick Selecciona el establecimiento 1");
            app.Screen.Do("type Ej. FV-12345 FV-10231");
            // "12mil" is not digits only, so the total is refused before any photo is taken.
            app.Screen.Do("type Valor total de la compra 12mil");
            screen = app.Screen.Do("tap Galería");
            Assert.Contains("Ingresa el valor total de la compra, solo números", screen);
            app.Screen.Do("tap Cerrar");

            // A number already registered in the program is refused by the server.
            app.Screen.Do("type Valor total de la compra 12000");
            app.Screen.Do("tap Galería");
            app.Screen.WaitFor("== SaveBillPage");
            app.Screen.Do("tap Aceptar");
            // FV-10231 is already in the seed, so the server refuses it after the photo is sent.
            screen = app.Screen.WaitFor("La factura FV-10231 ya fue registrada");
            Assert.Contains("[button Aceptar]", screen);
            lock (app.Store.Gate)
            {
                // Still only the seed's two receipts.
                Assert.Equal(2, app.Store.List("facturas").Count);
            }
        }

        [Fact]
        public void ProductCodeIsRegisteredForAPersonOnlyIfItExistsAndIsUnused()
        {
            OpenBills(54);
            var screen = app.Screen.Do("tap Selecciona el agricultor");
            Assert.Contains("1. Rosa Elena Martínez", screen);
            Assert.Contains("2. Pedro Antonio Suárez", screen);
            screen = app.Screen.Do("type Buscar por nombre su");
            Assert.Contains("2. Pedro Antonio Suárez", screen);
            // After "suá" only Pedro Antonio Suárez is listed, so the "pick 1 1" below chooses
            // him.
            screen = app.Screen.Do("type Buscar por nombre suá");
            Assert.DoesNotContain("Rosa Elena", screen);
            screen = app.Screen.Do("pick 1 1");
            Assert.Contains("[tap Pedro Antonio Suárez]", screen);

            // POL-0000 is not among the store's external codes.
            app.Screen.Do("type Ingresa el código del producto POL-0000");
            screen = app.Screen.Do("tap Cámara");
            Assert.Contains("El código ingresado no existe", screen);
            app.Screen.Do("tap Cerrar");

            // Typed in lower case, yet the seed code POL-7H2K9 ends up used, so the entry's letter
            // case does not matter.
            app.Screen.Do("type Ingresa el código del producto pol-7h2k9");
            app.Screen.Do("tap Cámara");
            app.Screen.WaitFor("== SaveBillPage");
            app.Screen.Do("tap Aceptar");
            app.Screen.WaitFor("Tu código fue registrado y será validado");
            app.Screen.Do("tap Aceptar");
            lock (app.Store.Gate)
            {
                var code = app.Store.Find("codigosExternos", "Codigo", "POL-7H2K9");
                // IDCuentaUso set to ana's account 1001 marks the code as used.
                Assert.Equal(1001, (int)code["IDCuentaUso"]);
                var registered = app.Store.List("facturas").OfType<JObject>().Single(f => (int)f["IDConcepto"] == 54);
                // 402 is the person chosen, Pedro Antonio Suárez.
                Assert.Equal(402, (int)registered["DataAuxiliar"]["IDPersonaRelacionado"]);
            }

            app.Screen.Do("tap Selecciona el agricultor");
            app.Screen.Do("pick 1 1");
            app.Screen.Do("type Ingresa el código del producto POL-7H2K9");
            screen = app.Screen.Do("tap Cámara");
            // The same code, now used, is refused before any photo is taken.
            Assert.Contains("El código ingresado ya fue registrado", screen);
        }

        [Fact]
        public void WithoutLocationNoPhotoIsTaken()
        {
            OpenBills(52);
            app.Screen.Do("pick Selecciona la campaña 1");
            app.Screen.Do("pick Selecciona el establecimiento 1");
            app.Screen.Do("type Ej. FV-12345 FV-55501");
            app.Screen.Do("type Valor total de la compra 20000");
            // Cleared after the form is filled, so only the position is missing when Cámara is
            // tapped.
            Environment.SetEnvironmentVariable("NORLETRO_POSITION", null);
            app.Screen.Do("tap Cámara");
            var screen = app.Screen.WaitFor("El servicio de localización no esta habilitado", TimeSpan.FromSeconds(40));
            screen = app.Screen.Do("tap Aceptar");
            // Back on the form and no receipt added: without a position no photo is sent.
            Assert.Contains("== BillsDetailPage", screen);
            lock (app.Store.Gate)
            {
                Assert.Equal(2, app.Store.List("facturas").Count);
            }
        }

        [Fact]
        public void RejectedReceiptListsItsReasonsAndHelpOpensTheProgramsPage()
        {
            OpenBills(52);
            var screen = app.Screen.Do("tap Ayuda");
            // Ayuda opens the server's help page under the base URL.
            Assert.Contains($"[web {app.Url}docs/ayuda-facturas]", screen);
            app.Screen.Do("tap Atras");

            app.Screen.Do("tap Mis facturas");
            // With nothing submitted, the list's first entry is a seed receipt that was rejected
            // with two reasons.
            screen = app.Screen.Do("pick 1 1");
            Assert.Contains("Tu factura fue rechazada", screen);
            Assert.Contains("1. La imagen de la factura no es legible", screen);
            Assert.Contains("2. La compra no incluye productos Polar", screen);
        }

        void OpenBills(int concept)
        {
            app = AppSession.Start("ana");
            // Concept 52 opens the receipts form, any other concept the product-code form.
            if (concept == 52)
            {
                Entry.Receipts(app);
            }
            else
            {
                Entry.Codes(app);
            }
            // Both forms show the Cámara button; WaitIdle lets their lists finish loading before
            // the test picks from them.
            app.Screen.WaitFor("[button Cámara]");
            app.Screen.WaitIdle();
        }
    }
}
