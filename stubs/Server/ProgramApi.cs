// Stand-in for the app's backend: the program, its member-facing flags, the member lookup and the
// store's version lookup.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class ProgramApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // Anonymous: the program as configured; signed in: with the member's own flags on top
            // (terms to re-accept, password or data to update...).
            routes.Add("v1/programas/Programa", call =>
            {
                var program = store.Program(call.QInt("idPrograma"));
                if (program == null)
                {
                    call.Status = 404;
                    return new { Message = "Programa no encontrado" };
                }
                var answer = (JObject)program.DeepClone();
                if (call.Session != null && store.Person(call.Session.IdPersona)?["Flags"] is JObject flags)
                {
                    answer.Merge(flags);
                }
                return answer;
            }, anonymous: true);

            // Member lookup by user name or e-mail, also anonymous (password recovery). Not found:
            // IdPersona 0 and the reason.
            routes.Add("v1/usuarios/DatosAfiliado", call =>
            {
                var person = SessionApi.FindUser(store, call.Q("usuario"), call.QInt("idPrograma"));
                if (person == null)
                {
                    return new { IdPersona = 0, LstErrores = new[] { new { IDCodigo = 1, Mensaje = "Persona no existente en el sistema. Por favor verifique" } } };
                }
                var phone = (string)person["TelefonoMovil"] ?? "";
                return new
                {
                    IdPersona = (int)person["IDPersona"],
                    ShortName = (string)person["Nombres"],
                    Nombres = (string)person["Nombres"],
                    Apellidos = (string)person["Apellidos"],
                    IdTipoIdentificacion = (int?)person["IdTipoIdentificacion"] ?? 0,
                    TipoIdentificacion = (string)store.List("tiposIdentificacion").FirstOrDefault(t => (int?)t["IdTipoIdentificacion"] == (int?)person["IdTipoIdentificacion"])?["Nombre"],
                    NumeroIdentificacion = (string)person["NumeroIdentificacion"],
                    CodigoExterno = (string)person["CodigoExterno"],
                    TelefonoMovilOculto = phone.Length < 4 ? "" : new string('*', phone.Length - 4) + phone.Substring(phone.Length - 4),
                    LstErrores = new object[0]
                };
            }, anonymous: true);

            // Onboarding slides of the program (shown once, before sign-in).
            routes.Add("v1/programas/OnBoarding", call => store.Program(call.QInt("idPrograma"))?["OnBoarding"] ?? new JArray(), anonymous: true);

            // The store's page of the app (Google Play's; both heads are Android): the version published there.
            routes.Add("store/apps/details", call => new { version = (string)store.Data["storeVersion"] ?? "1.0.0" }, anonymous: true);
        }
    }
}
