// Stand-in for the marketing-automation service the app calls by fixed address (the head points
// Constants.ApiSalesManago at this server's "salesmanago/"): plain, it keeps contacts and events so
// the app's own sync around it runs; and the app API that remembers each account's contact id and
// each device's push id.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class MarketingApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // Creates the contact, or updates the one with that e-mail (newEmail: the one it had).
            routes.Add("salesmanago/api/contact/upsert", call =>
            {
                var contact = call.Body["contact"] as JObject ?? new JObject();
                var email = (string)call.Body["newEmail"] ?? (string)contact["email"];
                var known = store.List("smContacts").OfType<JObject>().FirstOrDefault(c => string.Equals((string)c["email"], email, StringComparison.OrdinalIgnoreCase));
                if (known == null)
                {
                    known = new JObject { ["contactId"] = Guid.NewGuid().ToString() };
                    store.List("smContacts").Add(known);
                }
                known.Merge(contact);
                Backend.Log($"marketing contact {known["email"]} saved ({known["contactId"]}){((contact["address"] as JObject)?["streetAddress"] is JValue street ? ", address: " + street : "")}");
                return new { success = true, message = new string[0], contactId = (string)known["contactId"], externalId = (string)known["externalId"] };
            }, anonymous: true);

            routes.Add("salesmanago/api/contact/basicById", call =>
            {
                var ids = call.Body["id"]?.Values<string>().ToList() ?? new System.Collections.Generic.List<string>();
                var found = store.List("smContacts").OfType<JObject>().Where(c => ids.Contains((string)c["contactId"]));
                return new { success = true, message = new string[0], contacts = new JArray(found) };
            }, anonymous: true);

            routes.Add("salesmanago/api/v2/contact/addContactExtEvent", call =>
            {
                store.List("smEvents").Add(new JObject { ["contactId"] = call.Body["contactId"], ["contactEvent"] = call.Body["contactEvent"] });
                Backend.Log($"marketing event {call.Body["contactEvent"]?["contactExtEventType"]} for contact {call.Body["contactId"]}");
                return new { success = true, message = new string[0], createdAmount = 1, failedAmount = 0 };
            }, anonymous: true);

            // The device's push id (one per person and device code), replaced when it changes.
            routes.Add("v1/notificaciones/GuardarToken", call =>
            {
                var tokens = store.List("pushTokens");
                var known = tokens.OfType<JObject>().FirstOrDefault(t => (int)t["IDPersona"] == call.Session.IdPersona && (string)t["CodigoUnico"] == (string)call.Body["CodigoUnico"]);
                known?.Remove();
                var token = (JObject)call.Body.DeepClone();
                token["IDPersona"] = call.Session.IdPersona;
                tokens.Add(token);
                return new { };
            });

            // The account's contact id at the marketing service (empty: not linked yet).
            routes.Add("v1/salesmanago/Contacto", call => new
            {
                Code = 0,
                Message = "",
                Data = new { IDPrograma = call.Session.IdPrograma, CodigoExterno = (string)store.Account(call.Session.IdCuenta)?["SMContactID"] ?? "", Observaciones = (string)call.Body["Observaciones"] }
            });

            routes.Add("v1/salesmanago/GuardarContacto", call =>
            {
                var account = store.Account(call.Session.IdCuenta);
                account["SMContactID"] = call.Body["ContactID"];
                return new { Code = 0, Message = "Contacto guardado", Data = new { CodigoExterno = (string)account["SMContactID"] } };
            });
        }
    }
}
