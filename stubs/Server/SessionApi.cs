// Stand-in for the app's backend: sign-in, registration and one-time codes (the paths
// Services/Service.cs calls).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class SessionApi
    {
        const int IdRoleAutenticado = 11;

        public static void Map(Routes routes)
        {
            var store = routes.Store;

            routes.Add("v1/usuarios/login/Afiliado", call =>
            {
                var person = FindUser(store, (string)call.Body["UserName"], (int?)call.Body["IDPrograma"] ?? 0);
                if (person == null || (string)person["Password"] != (string)call.Body["Password"])
                {
                    call.Status = 400;
                    return new { IdError = 1, MensajeError = "Usuario o contraseña incorrectos" };
                }
                return Login(store, person);
            }, anonymous: true);

            routes.Add("v1/usuarios/RegistrarAfiliado", call => Register(store, call.Body), anonymous: true);

            routes.Add("v1/authorize/generate", call =>
            {
                var person = CodeOwner(store, call.Body, call.Session);
                if (person == null)
                {
                    return new { Code = 1, Message = "No encontramos un usuario con estos datos", Data = false };
                }
                var sms = (int?)call.Body["IDTypeNotification"] == 49;
                var to = sms ? (string)person["TelefonoMovil"] : (string)person["Email"];
                if (string.IsNullOrEmpty(to))
                {
                    return new { Code = 2, Message = sms ? "El usuario no cuenta con un número de celular registrado" : "El usuario no cuenta con un correo registrado", Data = false };
                }
                var code = store.NewCode(CodeKey(call.Body, person));
                // Unlike the real backend, which delivers the code by SMS or e-mail, this one only
                // writes it to its log on standard output and keeps it in the outbox list, so
                // whoever signs in against it reads the code from there.
                Backend.Log($"{(sms ? "SMS" : "mail")} to {to}: your code is {code}");
                store.List("outbox").Add(new JObject { ["To"] = to, ["Code"] = code });
                return new { Code = 0, Message = "Código enviado", Data = true };
            }, anonymous: true);

            routes.Add("v1/authorize/validate", call =>
            {
                var person = CodeOwner(store, call.Body, call.Session);
                var ok = person != null && store.CheckCode(CodeKey(call.Body, person), (string)call.Body["Codigo"], consume: false);
                return ok ? new { Code = 0, Message = "Código válido", Data = true } : new { Code = 1, Message = "El código ingresado no es válido", Data = false };
            }, anonymous: true);

            routes.Add("v1/users/login-code", call =>
            {
                var contact = (string)call.Body["ContactData"];
                var person = FindByContact(store, contact, (int?)call.Body["ProgramId"] ?? 0);
                var key = $"{person?["IDPersona"]}/login";
                if (person == null || !store.CheckCode(key, (string)call.Body["Code"], consume: true))
                {
                    return new { Code = 1, Message = "El código ingresado no es válido" };
                }
                return new { Code = 0, Message = "", Data = Login(store, person) };
            }, anonymous: true);

            routes.Add("v1/users/change-password", call =>
            {
                var person = FindUser(store, (string)call.Body["UserName"], (int?)call.Body["ProgramId"] ?? 0);
                var password = (string)call.Body["NewPassword"];
                if (person == null || !store.CheckCode($"{person["IDPersona"]}/recovery", (string)call.Body["VerifyCode"], consume: true))
                {
                    return new { Code = 1, Message = "El código de verificación no es válido", Data = false };
                }
                if (string.IsNullOrEmpty(password) || password != (string)call.Body["NewPasswordVerified"])
                {
                    return new { Code = 2, Message = "Las claves no coinciden", Data = false };
                }
                person["Password"] = password;
                return new { Code = 0, Message = "Contraseña actualizada", Data = true };
            }, anonymous: true);

            // The member re-accepts the program's terms: the pending acceptance (flag ActualizarTyC) clears.
            routes.Add("v1/usuarios/AceptarTerminosCondiciones", call =>
            {
                var person = store.Person(call.Session.IdPersona);
                var ok = (bool?)call.Body["AceptaTerminos"] == true && (int?)call.Body["IDPersona"] == call.Session.IdPersona;
                if (ok)
                {
                    (person["Flags"] as JObject)?.Remove("ActualizarTyC");
                    person["FechaAceptaTerminos"] = DateTime.UtcNow;
                }
                return new { CambioExitoso = ok };
            });

            // The forced password change (flag RequiereActualizarClave): the current password must match.
            routes.Add("v1/usuarios/ModificarClaveRequerida", call =>
            {
                var person = store.Person(call.Session.IdPersona);
                var password = (string)call.Body["NewPassword"];
                string error = null;
                if ((string)person["Password"] != (string)call.Body["Password"])
                {
                    error = "La clave actual no es correcta";
                }
                else if (string.IsNullOrEmpty(password) || password != (string)call.Body["NewPasswordVerified"])
                {
                    error = "Las claves no coinciden";
                }
                else if (password == (string)person["Password"])
                {
                    error = "La nueva clave debe ser diferente de la actual";
                }
                if (error != null)
                {
                    return new { CambioExitoso = false, lstErrores = new[] { new { IDCodigo = 1, Mensaje = error } } };
                }
                person["Password"] = password;
                (person["Flags"] as JObject)?.Remove("RequiereActualizarClave");
                return new { CambioExitoso = true, lstErrores = new object[0] };
            });
        }

        public static JObject FindUser(Store store, string userOrEmail, int idPrograma) =>
            store.Where("people", "IDPrograma", idPrograma).FirstOrDefault(p =>
                string.Equals((string)p["UserName"], userOrEmail?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                string.Equals((string)p["Email"], userOrEmail?.Trim(), StringComparison.OrdinalIgnoreCase));

        static JObject FindByContact(Store store, string contact, int idPrograma) =>
            string.IsNullOrWhiteSpace(contact) ? null : FindUser(store, contact, idPrograma) ?? store.Where("people", "IDPrograma", idPrograma).FirstOrDefault(p => (string)p["TelefonoMovil"] == contact.Trim());

        /// <summary>Concepts 15 and 11 are for the signed-in account; the others name the user or the contact.</summary>
        static JObject CodeOwner(Store store, JObject body, Session session)
        {
            var concept = (int?)body["IDConcepto"] ?? 0;
            if (concept == 15 || concept == 11)
            {
                return session == null ? null : store.Person(session.IdPersona);
            }
            var program = (int?)body["IDPrograma"] ?? 0;
            return FindUser(store, (string)body["Username"], program) ?? FindByContact(store, (string)body["ContactData"], program);
        }

        /// <summary>Login codes (concept 56) are checked by login-code, recovery codes by change-password.</summary>
        static string CodeKey(JObject body, JObject person)
        {
            var concept = (int?)body["IDConcepto"] ?? 0;
            var purpose = concept == 56 ? "login" : concept == 15 || concept == 11 ? "concept" + concept : "recovery";
            return $"{person["IDPersona"]}/{purpose}";
        }

        static object Login(Store store, JObject person) => new
        {
            IdError = 0,
            IdPersonaAutenticada = (int)person["IDPersona"],
            UserId = person["IDPersona"].ToString(),
            UserName = (string)person["UserName"],
            Email = (string)person["Email"],
            SessionId = Guid.NewGuid().ToString(),
            Token = store.OpenSession(person),
            Cuentas = new[] { (int)person["IDCuenta"] },
            IdProgramas = new[] { (int)person["IDPrograma"] },
            RolesPermiteAcceso = new[] { new { IdRol = IdRoleAutenticado, Nombre = "Afiliado" } }
        };

        static object Register(Store store, JObject body)
        {
            var program = (int?)body["IdPrograma"] ?? 0;
            // Without a user name the member signs in with the e-mail.
            var userName = ((string)body["UserName"])?.Trim() ?? ((string)body["Email"])?.Trim();
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty((string)body["Password"]) || store.Program(program) == null)
            {
                return new { IdError = 3, MensajeError = "Datos de registro incompletos" };
            }
            if (FindUser(store, userName, program) != null || FindUser(store, (string)body["Email"], program) != null)
            {
                return new { IdError = 4, MensajeError = "El usuario ya se encuentra registrado" };
            }
            if (store.Where("people", "IDPrograma", program).Any(p => (string)p["NumeroIdentificacion"] == (string)body["NumeroIdentificacion"]))
            {
                return new { IdError = 5, MensajeError = "El número de identificación ya se encuentra registrado" };
            }
            var person = new JObject
            {
                ["IDPersona"] = store.NextId("people", "IDPersona"),
                ["IDCuenta"] = store.NextId("accounts", "IDCuenta"),
                ["IDPrograma"] = program,
                ["UserName"] = userName,
                ["Password"] = body["Password"],
                ["Email"] = body["Email"],
                ["Nombres"] = body["Nombres"],
                ["Apellidos"] = body["Apellidos"],
                ["Indicativo"] = body["Indicativo"],
                ["TelefonoMovil"] = body["TelefonoMovil"],
                ["IdTipoIdentificacion"] = body["IdTipoIdentificacion"],
                ["NumeroIdentificacion"] = body["NumeroIdentificacion"],
                ["CodigoExterno"] = body["CodigoInvitacion"]
            };
            store.List("people").Add(person);
            store.List("accounts").Add(new JObject
            {
                ["IDCuenta"] = person["IDCuenta"],
                ["IDPersona"] = person["IDPersona"],
                ["IDPrograma"] = program,
                ["SaldoPuntos"] = 0,
                ["Uuid"] = Guid.NewGuid().ToString()
            });
            Backend.Log($"registered {userName} (persona {person["IDPersona"]}, cuenta {person["IDCuenta"]})");
            return new { IdError = 0, EstadoCreacion = 1, UserName = userName, UserId = person["IDPersona"].ToString() };
        }
    }
}
