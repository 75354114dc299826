// Stand-in for the app's backend: benefits, news and notifications: merchants, benefits, locations, banners, news, widgets.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    /// <summary>
    /// Most routes start with OwnAccount. For another account's id they answer null with status
    /// 403.
    /// </summary>
    public static class BenefitApi
    {
        /// <summary>Locations farther than this from the member are not "near".</summary>
        const double NearKm = 15;

        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // The merchants of the account's program (idComercio -1: all), each with its benefits
            // and the account's balance.
            routes.Add("v1/comercios/Comercios", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                int idComercio = call.QInt("idComercio");
                return store.Where("comercios", "IDPrograma", (int)account["IDPrograma"])
                    .Where(c => idComercio == -1 || (int)c["IDComercio"] == idComercio)
                    .Select(c =>
                    {
                        // The clone keeps the added IDCuenta, SaldoPuntos and Premios out of the
                        // stored merchant, which all accounts share.
                        var commerce = (JObject)c.DeepClone();
                        commerce["IDCuenta"] = account["IDCuenta"];
                        commerce["SaldoPuntos"] = account["SaldoPuntos"];
                        commerce["Premios"] = new JArray(Benefits(store, account, (int)c["IDComercio"]));
                        return commerce;
                    }).ToList();
            });

            // One merchant's benefits, each with the account's coupon code.
            routes.Add("v1/comercios/Beneficios", call =>
            {
                // The account id comes from the body, the merchant from the query.
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                var commerce = store.Find("comercios", "IDComercio", call.QInt("idComercio"));
                // A missing merchant, or one of another program, gives an empty array with no
                // error status. Null is only for a refused account.
                if (account == null || commerce == null || (int)commerce["IDPrograma"] != (int)account["IDPrograma"])
                {
                    return account == null ? null : new JArray();
                }
                return Benefits(store, account, (int)commerce["IDComercio"]).ToList();
            });

            // The merchant's (idPersona) locations near the member's position, nearest first.
            routes.Add("v1/comercios/Ubicaciones", call =>
            {
                // Invariant culture makes "4.65" parse whatever the server's culture. A missing or
                // malformed coordinate gives 400 and a message. No account is looked up on this
                // route.
                if (!double.TryParse(call.Q("latitud"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ||
                    !double.TryParse(call.Q("longitud"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                {
                    call.Status = 400;
                    return new { Message = "Posición no válida" };
                }
                // Each location is paired with its distance, only those within NearKm are kept,
                // and the rest are sorted ascending. Locations 3 km and 20 km away leave only the
                // 3 km one. Locations without coordinates fail the double cast.
                return store.Where("ubicaciones", "IDPersona", call.QInt("idPersona"))
                    .Select(u => (Place: u, Km: Km(lat, lon, (double)u["latitud"], (double)u["longitud"])))
                    .Where(p => p.Km <= NearKm).OrderBy(p => p.Km)
                    .Select(p => new { nombre = (string)p.Place["nombre"], latitud = (double)p.Place["latitud"], longitud = (double)p.Place["longitud"], imagen = p.Place["imagen"] })
                    .ToList();
            });

            // The program's banners of one message type (25: the benefits home).
            routes.Add("v1/noticias/Banners", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                // The idTipoMensaje query value is read again for each banner and compared with
                // the stored IdTipoMensaje.
                var banners = store.Where("banners", "IDPrograma", (int)account["IDPrograma"])
                    .Where(b => (int)b["IdTipoMensaje"] == call.QInt("idTipoMensaje"))
                    .Select(b => new { Id = (int)b["Id"], Imagen = (string)b["Imagen"], ImagenURL = (string)b["ImagenURL"] });
                // lstErrores is always empty.
                return new { lstImagenes = banners.ToList(), lstErrores = new object[0] };
            });

            // The program's news published by now.
            routes.Add(NewsPath, call =>
            {
                // The account id comes from the body, not the query.
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                // FechaPublicacion is compared with the current local time, so news dated in the
                // future stays hidden until that moment.
                var news = store.Where("noticias", "IDPrograma", (int)account["IDPrograma"])
                    .Where(n => (DateTime)n["FechaPublicacion"] <= DateTime.Now);
                return new { Noticias = new JArray(news) };
            });

            // The program's widgets (new services).
            routes.Add("v1/noticias/Widgets", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                // All of the program's widget records are returned as stored.
                return account == null ? null : new JArray(store.Where("widgets", "IDPrograma", (int)account["IDPrograma"]));
            });
        }

        /// <summary>
        /// The path of the news route has no "v1/" prefix. Being a const, it is usable in Map
        /// although it is declared below it.
        /// </summary>
        const string NewsPath = "noticias";

        /// <summary>The merchant's benefits in force, with the coupon the account holds for each (made on first sight, then kept).</summary>
        static JObject[] Benefits(Store store, JObject account, int idComercio)
        {
            // The merchant is looked up again for its IDPersona and NombrePrograma. NombreComercio
            // is filled from the latter.
            var commerce = store.Find("comercios", "IDComercio", idComercio);
            // A benefit with no FechaFinVigencia stays in force. Comparing with DateTime.Today
            // keeps one ending today listed for the whole day.
            return store.Where("beneficios", "IDComercio", idComercio)
                .Where(b => b["FechaFinVigencia"] == null || (DateTime)b["FechaFinVigencia"] >= DateTime.Today)
                .Select(b =>
                {
                    // Coupons are found by account and award. A missing one is created once, with
                    // a new GUID, and added to the store. Every later call then returns the same
                    // UUID for that account and award.
                    var coupon = store.List("cupones").OfType<JObject>()
                        .FirstOrDefault(c => (int)c["IDCuenta"] == (int)account["IDCuenta"] && (int)c["IDPremio"] == (int)b["IDPremio"]);
                    if (coupon == null)
                    {
                        coupon = new JObject { ["IDCuenta"] = account["IDCuenta"], ["IDPremio"] = b["IDPremio"], ["UUID"] = Guid.NewGuid().ToString() };
                        store.List("cupones").Add(coupon);
                    }
                    // The benefit is cloned so UUID, IDPersona and NombreComercio never reach the
                    // stored benefit.
                    var benefit = (JObject)b.DeepClone();
                    benefit["UUID"] = coupon["UUID"];
                    benefit["IDPersona"] = commerce["IDPersona"];
                    benefit["NombreComercio"] = commerce["NombrePrograma"];
                    return benefit;
                }).ToArray();
        }

        /// <summary>Great-circle distance in km.</summary>
        static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            // Haversine formula: r turns degrees into radians.
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLon / 2), 2);
            // 6371 km is the Earth's mean radius. Points one degree of latitude apart come out
            // about 111.2 km apart.
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
