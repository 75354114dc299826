/*
 * End-to-end checks of the profile area: personal data, delivery addresses, contacts, the profile
 * menu and sign-out, driven through AppSession's text Screen. Most tests go through OpenMenuItem,
 * which starts a session with an optional arrange step on the server Store, opens the Perfil tab
 * and picks a menu item by its label rather than by a fixed position. Results are checked both on
 * screen and in the store; Record and Person return deep copies taken under the store's Gate lock,
 * so assertions read a snapshot after the lock is released. Refused checks that a save was
 * rejected without the success popup.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    // Personal data, delivery addresses and contacts, the profile menu.
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Set by Start; Dispose ends the session only when one was started.
        /// </summary>
        AppSession app;

        public void Dispose() => app?.Dispose();

        [Fact]
        public void PersonalDataIsEditedAndTheServerHoldsIt()
        {
            OpenMenuItem("Mis datos", "== EditUserData");
            var screen = app.Screen.Text;
            // The form opens filled with the stored member's values.
            Assert.Contains("[entry Tus nombres] Ana", screen);
            Assert.Contains("[picker País de expedición] Colombia", screen);
            Assert.Contains("[entry Tu número celular] 3001234567", screen);
            Assert.Contains("[picker Talla de camiseta] M", screen);

            app.Screen.Do("type Tus nombres Ana María");
            app.Screen.Do("type Tu número celular 3109876543");
            app.Screen.Do("pick Estado civil 2");
            // Shirt size entry 3 is picked here and checked below as the stored letter.
            app.Screen.Do("pick Talla de camiseta 3");
            screen = app.Screen.Do("tap Guardar cambios");

            Assert.Contains("Tus datos se actualizaron correctamente", screen);
            Assert.Contains("[tap SVGUploadSuccess]", screen);
            // The store is read after the save, so the values prove the server holds them and not
            // just the form.
            var ana = Person("ana");
            Assert.Equal("Ana María", (string)ana["Nombres"]);
            Assert.Equal("3109876543", (string)ana["TelefonoMovil"]);
            Assert.Equal(2, (int)ana["IDEstadoCivil"]);
            // The size is kept in the DataAdicional entry named TallaCamiseta rather than in a
            // plain field, unlike the other edits.
            Assert.Equal("L", (string)ana["DataAdicional"].Single(d => (string)d["VariableValefiel"] == "TallaCamiseta")["Valor"]);
        }

        [Fact]
        public void PersonalDataShowsTheFirstMessageOfTheFormOrTheServer()
        {
            // A country the list lacks leaves the country unpicked; that field has no message of
            // its own, so its placeholder is shown. Each refusal shows the form's first message
            // alone; the dynamic fields' message comes once the form is right.
            OpenMenuItem("Mis datos", "== EditUserData", store =>
            {
                // 999 is an id outside the country list, and emptying DataAdicional leaves the
                // shirt size without a value.
                Person(store, "ana")["IDPaisExpedicionIdentificacion"] = 999;
                Person(store, "ana")["DataAdicional"] = new JArray();
            });
            // Two fields are wrong at once, yet only the names message is expected.
            app.Screen.Do("type Tus nombres Ana 2");
            app.Screen.Do("type Tu número de identificación 12ab");
            Assert.Contains("Ingresa tus nombres, solo letras", Refused());
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("type Tus nombres Ana");
            // Each fix moves the refusal on to the next field in form order: names,
            // identification, country, phone; "12ab" fails the 6 to 12 digit rule.
            Assert.Contains("Ingresa tu número de identificación, de 6 a 12 dígitos", Refused());
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("type Tu número de identificación 1010101010");
            Assert.Contains("Selecciona el país de expedición", Refused());
            app.Screen.Do("tap Cerrar");

            app.Screen.Do("pick País de expedición 1");
            app.Screen.Do("type Tu número celular 300123");
            // 300123 has six digits, short of the ten required.
            Assert.Contains("Ingresa un celular de 10 dígitos que empiece por 3", Refused());
            app.Screen.Do("tap Cerrar");

            // The size is unpicked, so the message of the program's own (dynamic) fields comes.
            app.Screen.Do("type Tu número celular 3001234567");
            // This message comes in a popup closed with Aceptar, unlike the form refusals closed
            // with Cerrar.
            Assert.Contains("- Selecciona tu talla de camiseta", app.Screen.Do("tap Guardar cambios"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("pick Talla de camiseta 1");

            // Another member's e-mail is refused by the server.
            app.Screen.Do("type correo@ejemplo.com " + (string)Person("carlos")["Email"]);
            // The server refuses another member's e-mail, and the stored e-mail stays unchanged.
            Assert.Contains("El correo electrónico ya está registrado en el programa", app.Screen.Do("tap Guardar cambios"));
            Assert.Equal("ana@correo.com", (string)Person("ana")["Email"]);
        }

        [Fact]
        public void PendingDataUpdateBlocksBackUntilSaved()
        {
            // Home opens the form itself when the member's data must be updated.
            Start(store => Person(store, "ana")["Flags"] = new JObject { ["IDActualizarDatos"] = true });
            app.Screen.WaitFor("[entry Tus nombres] Ana");
            app.Screen.WaitIdle();
            // Back is blocked with a notice while the update is pending, and the form stays open.
            Assert.Contains("Debe actualizar los datos", app.Screen.Do("back"));
            app.Screen.Do("tap Aceptar");
            Assert.Contains("== EditUserData", app.Screen.Text);

            // Saving removes the flag from the store, after which back returns home.
            Assert.Contains("Tus datos se actualizaron correctamente", app.Screen.Do("tap Guardar cambios"));
            Assert.Null(Person("ana")["Flags"]["IDActualizarDatos"]);
            app.Screen.Do("tap Aceptar");
            Assert.Contains("== MainPage", app.Screen.Do("back"));
        }

        [Fact]
        public void WithTheCodeAuthorizerTheDataIsSavedOnlyAfterTheCodeIsChecked()
        {
            // Console output is captured so the SMS code can be read; finally restores the
            // original writer even when an assertion fails.
            var output = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                // Setting this flag on program 58 turns saving into a two-step flow.
                OpenMenuItem("Mis datos", "== EditUserData", store => store.Program(58)["AutorizadorDeCodigoParaActualizarDatos"] = true);
                app.Screen.Do("type Tus apellidos Gómez");
                var screen = app.Screen.Do("tap Guardar cambios");
                // After the first save only an SMS is sent; the stored surname is still the old
                // one.
                Assert.Contains("Te hemos enviado un SMS para que actualices tus datos", screen);
                Assert.Equal("Pérez", (string)Person("ana")["Apellidos"]);

                app.Screen.Do("tap Aceptar");
                app.Screen.WaitFor("== RecoveryCodePage");
                app.Screen.Do("type Código 000000");
                // A wrong code is refused and nothing is saved.
                Assert.Contains("El código ingresado no es válido", app.Screen.Do("tap Validar"));
                app.Screen.Do("tap Aceptar");
                Assert.Equal("Pérez", (string)Person("ana")["Apellidos"]);

                // Last() takes the most recent code in the log, so an earlier one cannot be used
                // by mistake; it throws if no SMS was written.
                var code = Regex.Matches(log.ToString(), @"SMS to 3001234567: your code is (\d{6})").Last().Groups[1].Value;
                app.Screen.Do("type Código " + code);
                Assert.Contains("Tus datos se actualizaron correctamente", app.Screen.Do("tap Validar"));
                // Only the right code applies the pending surname.
                Assert.Equal("Gómez", (string)Person("ana")["Apellidos"]);
            }
            finally
            {
                Console.SetOut(output);
            }
        }

        [Fact]
        public void AddressIsAddedWithItsTypeCityAndAddress()
        {
            OpenMenuItem("Mis direcciones", "== MyAddresses");
            app.Screen.Do("tap Agregar dirección");
            app.Screen.WaitFor("== AddressCreate");
            app.Screen.WaitIdle();
            // Department 1 and its city 2 are picked but the address type is left empty, so the
            // save is refused.
            app.Screen.Do("pick Departamento 1");
            app.Screen.Do("pick Ciudad 2");
            app.Screen.Do("type Dirección Calle 50 # 40-10");
            Assert.Contains("Todos los campos son obligatorios", app.Screen.Do("tap Guardar dirección"));
            app.Screen.Do("tap Aceptar");

            // With a type and a neighbourhood added the save goes through and the new address is
            // third in the list.
            app.Screen.Do("pick Tipo de dirección 2");
            app.Screen.Do("type Barrio Centro");
            app.Screen.Do("tap Guardar dirección");
            var screen = app.Screen.WaitFor("== MyAddresses");
            Assert.Contains("3. Calle 50 # 40-10 | Ciudad: | Itagüí | Departamento: | Antioquia", screen);
            lock (app.Store.Gate)
            {
                // The new record has IDDireccion 4 and belongs to account 1001; city entry 2 of
                // department 1 is stored as id 5360.
                var added = app.Store.List("direcciones").Single(a => (int)a["IDDireccion"] == 4);
                Assert.Equal(1001, (int)added["IDCuenta"]);
                Assert.Equal(5360, (int)added["IDCiudad"]);
                Assert.Equal(2, (int)added["IDTipoDireccion"]);
                Assert.Equal("Centro", (string)added["Barrio"]);
                // A new address is the main one.
                Assert.Equal(new[] { false, false, true }, app.Store.Where("direcciones", "IDCuenta", 1001).Select(a => (bool)a["Principal"]));
            }
        }

        [Fact]
        public void AddressesAreListedEditedAndDeletedAfterConfirmation()
        {
            var screen = OpenMenuItem("Mis direcciones", "== MyAddresses");
            Assert.Contains("1. Calle 100 # 15-20 | Ciudad: | Bogotá | Departamento: | Bogotá D.C.", screen);
            Assert.Contains("2. Carrera 43A # 1-50 | Ciudad: | Medellín | Departamento: | Antioquia", screen);

            // The second address's edit form opens showing its stored city and type.
            app.Screen.Do("tap 2 Editar");
            screen = app.Screen.WaitFor("[picker Ciudad] Medellín");
            Assert.Contains("[picker Tipo de dirección] Tienda", screen);
            app.Screen.Do("type Dirección Carrera 5 # 20-30");
            // Department 3 with city 2 is saved as city id 76520 and shown by name in the list.
            app.Screen.Do("pick Departamento 3");
            app.Screen.Do("pick Ciudad 2");
            screen = app.Screen.Do("tap Guardar dirección");
            Assert.Contains("2. Carrera 5 # 20-30 | Ciudad: | Palmira | Departamento: | Valle del Cauca", app.Screen.WaitFor("== MyAddresses"));
            Assert.Equal(76520, (int)Address(2)["IDCiudad"]);

            // Deleting asks for confirmation first, and Cancel keeps the record.
            screen = app.Screen.Do("tap 1 Eliminar");
            Assert.Contains("¿Estas seguro de eliminar la dirección?", screen);
            app.Screen.Do("tap Cancelar");
            Assert.NotNull(Address(1));
            app.Screen.Do("tap 1 Eliminar");
            // Aceptar deletes it, the list is renumbered so the edited address becomes item 1, and
            // Address returns null for the removed id.
            screen = app.Screen.Do("tap Aceptar");
            Assert.DoesNotContain("Calle 100", app.Screen.WaitFor("1. Carrera 5 # 20-30"));
            Assert.Null(Address(1));
        }

        [Fact]
        public void EditedAddressNeedsItsCityTypeAndAddress()
        {
            OpenMenuItem("Mis direcciones", "== MyAddresses");
            app.Screen.Do("tap 1 Editar");
            app.Screen.WaitFor("[picker Ciudad] Bogotá");
            // Clearing the address field makes the save fail.
            app.Screen.Do("type Dirección ");
            Assert.Contains("Todos los campos son obligatorios", app.Screen.Do("tap Guardar dirección"));
            app.Screen.Do("tap Aceptar");

            // Another department empties the city.
            app.Screen.Do("type Dirección Calle 1 # 2-3");
            app.Screen.Do("pick Departamento 1");
            Assert.Contains("Todos los campos son obligatorios", app.Screen.Do("tap Guardar dirección"));
            app.Screen.Do("tap Aceptar");
            // Neither refusal changed the stored address.
            Assert.Equal("Calle 100 # 15-20", (string)Address(1)["Direccion"]);
        }

        [Fact]
        public void ContactsAreListedAddedAndEdited()
        {
            var screen = OpenMenuItem("Mis contactos", "== MyContacto");
            Assert.Contains("1. Contacto | 1 | Correo: | ana@correo.com | Celular: | 3001234567", screen);

            app.Screen.Do("tap Agregar contacto");
            // The add form opens with the country code picker preset to 57, which ends up stored
            // as Indicativo.
            app.Screen.WaitFor("[picker PickerExtender] CO 57");
            app.Screen.Do("type EdTxtCelular 3115550000");
            app.Screen.Do("type \"Correo electrónico\" tienda@correo.com");
            // Marking the new contact as main unmarks the existing one in the store.
            app.Screen.Do("tap CheckPrincipal");
            app.Screen.Do("tap Guardar cambios");
            screen = app.Screen.WaitFor("2. Contacto | 2 | Correo: | tienda@correo.com | Celular: | 3115550000");
            Assert.False((bool)Contact(1)["Principal"]);
            Assert.True((bool)Contact(2)["Principal"]);
            Assert.Equal("57", (string)Contact(2)["Indicativo"]);

            // Editing the phone updates the same record, id 2, rather than adding one.
            app.Screen.Do("tap 2 Editar");
            screen = app.Screen.WaitFor("== EditarContacto");
            Assert.Contains("[entry EdTxtCelular] 3115550000", screen);
            app.Screen.Do("type EdTxtCelular 3115550001");
            app.Screen.Do("tap Guardar cambios");
            app.Screen.WaitFor("2. Contacto | 2 | Correo: | tienda@correo.com | Celular: | 3115550001");
            Assert.Equal("3115550001", (string)Contact(2)["Celular"]);
        }

        [Fact]
        public void ContactIsPickedFromTheProfile()
        {
            OpenMenuItem("Mis contactos", "== MyContacto");
            // Picking a contact shows Continuar, which leads to ProfilePagev2.
            var screen = app.Screen.Do("pick Contactos 1");
            Assert.Contains("[button Continuar]", screen);
            Assert.Contains("== ProfilePagev2", app.Screen.Do("tap Continuar"));
        }

        [Fact]
        public void ContactNeedsEMailAndPhoneAndTheServerChecksThem()
        {
            OpenMenuItem("Mis contactos", "== MyContacto");
            app.Screen.Do("tap Agregar contacto");
            app.Screen.WaitFor("[picker PickerExtender] CO 57");
            app.Screen.Do("type \"Correo electrónico\" tienda@correo.com");
            // Checks come in this order: missing phone, phone too short, malformed e-mail, then
            // the server's duplicate check.
            Assert.Contains("Todos los campos son obligatorios", app.Screen.Do("tap Guardar cambios"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type EdTxtCelular 31155");
            Assert.Contains("El número celular no es válido", app.Screen.Do("tap Guardar cambios"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type EdTxtCelular 3001234567");
            app.Screen.Do("type \"Correo electrónico\" tienda@correo");
            Assert.Contains("El correo electrónico no es válido", app.Screen.Do("tap Guardar cambios"));
            app.Screen.Do("tap Aceptar");

            app.Screen.Do("type \"Correo electrónico\" ana@correo.com");
            // The e-mail and phone now match the existing contact, so the save is refused and the
            // store still has one contact.
            Assert.Contains("Ya tienes un contacto con este correo y celular", app.Screen.Do("tap Guardar cambios"));
            lock (app.Store.Gate)
            {
                Assert.Single(app.Store.List("contactos"));
            }
        }

        [Fact]
        public void ProfileMenuShowsTheProgramsItemsAndSignsOut()
        {
            Start();
            OpenProfile();
            var screen = app.Screen.Text;
            Assert.Contains("Ana\n", screen);
            // The first menu items are fixed in order; the sign-out item's number is read from the
            // screen rather than assumed.
            Assert.Contains("[list ItemsView]\n  1. Mis datos | Actualiza tus datos personales\n  2. Mis direcciones", screen);
            Assert.Contains("Cerrar sesión | Salir de tu cuenta", screen);

            var signOut = Regex.Match(screen, @"(\d+)\. Cerrar sesión").Groups[1].Value;
            app.Screen.Do("pick ItemsView " + signOut);
            // Signing out returns to the sign-in choice page.
            app.Screen.WaitFor("== PageSwich");
            // Opened again, the app asks how to sign in.
            app.Restart();
            app.Screen.WaitFor("== PageSwich");
            app.Screen.WaitIdle();
            Assert.DoesNotContain("tabs:", app.Screen.Text);
        }

        [Fact]
        public void OldPersonalDataMenuListsTheAddressesAndChecksTheEditForm()
        {
            var screen = OpenMenuItem("Datos personales", "== MyDataPage");
            Assert.Contains("1. CONTACTO | [image arrow_forward.png]\n  2. DIRECCIONES | [image arrow_forward.png]\n  3. DATOS BÁSICOS", screen);
            // Picking the second section shows the address list with type, address, neighbourhood
            // and city.
            app.Screen.Do("pick 1 2");
            screen = app.Screen.WaitFor("Calle 100 # 15-20");
            Assert.Contains("2. Tipo: | Tienda | Dirección: | Carrera 43A # 1-50 | Barrio: | El Poblado | Ciudad: | Medellín", screen);

            // The first address opens an edit form prefilled with city, type and address.
            app.Screen.Do("pick 1 1");
            screen = app.Screen.WaitFor("[picker PickerExtenderCiudad] Bogotá");
            Assert.Contains("[picker PickerExtenderAddresses] Casa", screen);
            Assert.Contains("[entry Dirección*] Calle 100 # 15-20", screen);
            // This form also needs a phone type; once a phone is given, answering the dialog leads
            // to UpdateAddressPage.
            Assert.Contains("El campo Tipo Teléfono es requerido.", app.Screen.Do("tap ENVIAR"));
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("pick PickerExtenderTelefono 1");
            app.Screen.Do("type \"Número Teléfonico\" 6015550123");
            app.Screen.Do("tap ENVIAR");
            Assert.Contains("== UpdateAddressPage", app.Screen.Do("answer Aceptar"));
        }

        string Refused()
        {
            // Taps Guardar cambios and asserts that no Aceptar button appeared, which tells a form
            // refusal apart from the popup shown on success; the screen is returned so the caller
            // can check the message.
            var screen = app.Screen.Do("tap Guardar cambios");
            Assert.DoesNotContain("[button Aceptar]", screen);
            return screen;
        }

        void Start(Action<Server.Store> arrange = null)
        {
            // arrange edits the server Store for this session; the pending-update test shows those
            // edits are in place when home first loads.
            app = AppSession.Start("ana", arrange);
        }

        /// <summary>The Perfil tab, then one of its menu items.</summary>
        string OpenMenuItem(string item, string page, Action<Server.Store> arrange = null)
        {
            Start(arrange);
            OpenProfile();
            var screen = app.Screen.Text;
            // The item's number is found by its label followed by " |", so the pick still works if
            // items move; an unmatched label yields an empty index.
            var index = Regex.Match(screen, @"(\d+)\. " + Regex.Escape(item) + " \\|").Groups[1].Value;
            app.Screen.Do("pick ItemsView " + index);
            screen = app.Screen.WaitFor(page);
            app.Screen.WaitIdle();
            // Returns the settled page text, not the text WaitFor returned.
            return app.Screen.Text;
        }

        void OpenProfile()
        {
            // Waits for the tab bar with Inicio selected before switching to Perfil.
            app.Screen.WaitFor("tabs: [Inicio]");
            app.Screen.WaitIdle();
            app.Screen.Do("tap Perfil");
            // The sign-out item shows that the menu has been drawn.
            app.Screen.WaitFor("Cerrar sesión");
            app.Screen.WaitIdle();
        }

        JObject Address(int id) => Record("direcciones", "IDDireccion", id);

        JObject Contact(int id) => Record("contactos", "IDContacto", id);

        JObject Record(string list, string field, int id)
        {
            lock (app.Store.Gate)
            {
                // The copy is taken under Gate; the result is null when no record has that id,
                // which the delete test relies on.
                return (JObject)app.Store.Find(list, field, id)?.DeepClone();
            }
        }

        JObject Person(string userName)
        {
            lock (app.Store.Gate)
            {
                return (JObject)Person(app.Store, userName).DeepClone();
            }
        }

        /// <summary>
        /// Single throws unless exactly one person has the user name; the static form lets arrange
        /// steps edit the live record directly.
        /// </summary>
        static JObject Person(Server.Store store, string userName) => store.List("people").OfType<JObject>().Single(p => (string)p["UserName"] == userName);
    }
}
