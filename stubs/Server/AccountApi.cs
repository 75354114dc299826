// Stand-in for the app's backend: the member's account (balance, expiring points, profile) and
// notifications.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class AccountApi
    {
        /// <summary>
        /// Each handler takes the call and returns the answer body. Where OwnAccount refuses the
        /// account, the handler returns null, and OwnAccount has already set status 403 on the
        /// call.
        /// </summary>
        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // One account answered in two shapes. UserAccount holds the profile and a points
            // summary. Account holds the raw account fields.
            routes.Add("v1/cuentas/CuentaUsuario", call =>
            {
                var account = OwnAccount(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                // The person is read without a null check, so the account must point at an
                // existing person. The program may be missing: every use of it goes through ?. and
                // falls back to 0, "puntos" or null.
                var person = store.Person((int)account["IDPersona"]);
                var program = store.Program((int)account["IDPrograma"]);
                var balance = (double)account["SaldoPuntos"];
                // A missing expiring-points list becomes an empty array, so lstPuntosVencimiento
                // is [] rather than null.
                var expiring = account["PuntosVencimiento"] as JArray ?? new JArray();
                // Emitidos falls back to the balance and Redimidos to 0. With SaldoPuntos 1200 and
                // neither field stored, the answer gives Emitidos 1200 and Redimidos 0.
                // DireccionEstablecimiento sorts the account's addresses so that Principal true
                // comes first, with a missing Principal counted as false. It is null when the
                // account has no address.
                return new
                {
                    UserAccount = new
                    {
                        User = new
                        {
                            Id = (int)person["IDPersona"],
                            Name = $"{person["Nombres"]} {person["Apellidos"]}",
                            Nombres = (string)person["Nombres"],
                            Apellidos = (string)person["Apellidos"],
                            Document = (string)person["NumeroIdentificacion"],
                            IDTipoIdentificacion = (int?)person["IdTipoIdentificacion"] ?? 0,
                            Phone = (string)person["TelefonoMovil"],
                            Cellphone = (string)person["TelefonoMovil"],
                            CodigoArea = (string)person["Indicativo"],
                            Email = (string)person["Email"],
                            City = (string)person["Ciudad"],
                            Address = (string)person["Direccion"],
                            Category = (string)account["Categoria"],
                            AccountNumber = account["IDCuenta"].ToString(),
                            IsActive = true,
                            IDCountry = (int?)program?["IdPais"] ?? 0
                        },
                        Points = new
                        {
                            Saldo = balance,
                            Emitidos = (double?)account["Emitidos"] ?? balance,
                            Redimidos = (double?)account["Redimidos"] ?? 0,
                            TotalPuntosPorFactura = Earned(store, account, "Facturas"),
                            TotalPuntosPorMisiones = Earned(store, account, "Misiones"),
                            FechaActualizacion = DateTime.Now
                        },
                        AccountId = (int)account["IDCuenta"],
                        Username = (string)person["UserName"],
                        IdCluster = (int?)account["IDCluster"] ?? 0,
                        Cluster = (string)account["Categoria"]
                    },
                    Account = new
                    {
                        IDCuenta = (int)account["IDCuenta"],
                        IDPersona = (int)account["IDPersona"],
                        IDPrograma = (int)account["IDPrograma"],
                        IDPunto = 1,
                        IDCluster = (int?)account["IDCluster"] ?? 0,
                        SaldoPuntos = balance,
                        TipoPunto = (string)program?["TipoPunto"] ?? "puntos",
                        Uuid = (string)account["Uuid"],
                        Email = (string)person["Email"],
                        TelefonoCelular = (string)person["TelefonoMovil"],
                        CodigoArea = (string)person["Indicativo"],
                        NombresPersonaCuenta = $"{person["Nombres"]} {person["Apellidos"]}",
                        Pais = (string)program?["Pais"],
                        lstPuntosVencimiento = expiring,
                        DireccionEstablecimiento = store.Where("direcciones", "IDCuenta", (int)account["IDCuenta"]).OrderByDescending(a => (bool?)a["Principal"] == true).FirstOrDefault()
                    }
                };
            });

            // When the account is refused, the filter is false for every notification. The answer
            // is then code "0" with an empty Data list, while the status stays 403.
            routes.Add("v1/notificaciones/Notificaciones", call =>
            {
                var account = OwnAccount(store, call, call.QInt("idCuenta"));
                // The stored accountId is read as long? and compared with the int account id. A
                // notification without accountId never matches.
                var mine = store.List("notifications").OfType<JObject>().Where(n => account != null && (long?)n["accountId"] == (int)account["IDCuenta"]);
                return new { code = "0", Message = "", Data = new JArray(mine) };
            });

            // Marks the notification read (stateId 9 on the app's side).
            routes.Add("v1/notificaciones/ActualizarNotificacion", call =>
            {
                // Both the account and the notificationId (compared as strings) must match. The
                // stored object is changed in place, so later Notificaciones calls return the new
                // stateId. The answer is null when nothing matches.
                var account = OwnAccount(store, call, call.QInt("idCuenta"));
                var notification = store.List("notifications").OfType<JObject>()
                    .FirstOrDefault(n => account != null && (long?)n["accountId"] == (int)account["IDCuenta"] && (string)n["notificationId"] == (string)call.Body["notificationId"]);
                if (notification != null)
                {
                    // A body without stateId gives 9.
                    notification["stateId"] = call.Body["stateId"] ?? 9;
                }
                return notification;
            });
        }

        /// <summary>The account asked for, if it is the session's own; otherwise 403.</summary>
        public static JObject OwnAccount(Store store, Call call, int idCuenta)
        {
            // Only the session's own account passes. With session account 7, a request for 8 sets
            // status 403 and gives null. A matching id can still give null if the store has no
            // such account.
            if (idCuenta != call.Session.IdCuenta)
            {
                call.Status = 403;
                return null;
            }
            return store.Account(idCuenta);
        }

        /// <summary>Points earned by the account through one kind of transaction.</summary>
        static double Earned(Store store, JObject account, string kind) =>
            store.Where("transactions", "IDCuenta", (int)account["IDCuenta"]).Where(t => (string)t["Tipo"] == kind).Sum(t => (double?)t["Puntos"] ?? 0);
    }
}
