// Stand-in for the app's backend: catalog, cart and redemption: catalogs, categories, awards, featured, security questions, orders, taxes and mixed payment.
// The payment gateway of a mixed payment is stood in for by "pagos/Pasarela": it answers unpaid.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    /// <summary>
    /// The catalog, category, award, featured and tax routes use the session's program directly.
    /// Only the routes that take an account id check it with OwnAccount.
    /// </summary>
    public static class CatalogApi
    {
        /// <summary>
        /// Rows per page of v1/catalogos/Premios.
        /// </summary>
        const int PageSize = 20;
        /// <summary>
        /// Passed as the catalog id, it makes Awards keep every catalog. A catalog id of 0 or less
        /// does the same.
        /// </summary>
        const int TodosLosCatalogos = 99999;

        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // All catalogs of the session's program are returned as stored.
            routes.Add("v1/catalogos/Catalogos", call => new JArray(store.Where("catalogos", "IDPrograma", call.Session.IdPrograma)));

            routes.Add("v1/catalogos/Categorias", call => new JArray(store.Where("categoriasCatalogo", "IDPrograma", call.Session.IdPrograma).Select(c =>
            {
                var category = (JObject)c.DeepClone();
                // Cuantos counts the category's awards across all catalogs. Category code 0 maps
                // to -1, which Awards reads as every category, so that row counts all of the
                // program's awards.
                category["Cuantos"] = Awards(store, call.Session.IdPrograma, TodosLosCatalogos, (int)c["IDCodigo"] == 0 ? -1 : (int)c["IDCodigo"]).Count();
                return category;
            })));

            // One page from RegInicial; every row carries TotalRegs, the count of all rows.
            routes.Add("v1/catalogos/Premios", call =>
            {
                // Plain decomposes the text, drops accent marks, upper-cases and trims it, so
                // "café " becomes "CAFE". A missing Nombre becomes "", which every award contains.
                var name = Plain((string)call.Body["Nombre"]);
                // A missing bound leaves that side open: 0 below, double.MaxValue above. Both
                // bounds are inclusive.
                var from = (double?)call.Body["PuntosDesde"] ?? 0;
                var to = (double?)call.Body["PuntosHasta"] ?? double.MaxValue;
                // A missing IDCatalogo means every catalog and a missing IDCategoria every
                // category. The name is searched in the name and description together.
                var all = Awards(store, call.Session.IdPrograma, (int?)call.Body["IDCatalogo"] ?? TodosLosCatalogos, (int?)call.Body["IDCategoria"] ?? -1)
                    .Where(p => Plain((string)p["Nombre"] + " " + p["Descripcion"]).Contains(name) && (double)p["Puntos"] >= from && (double)p["Puntos"] <= to)
                    .ToList();
                // RegInicial is a zero-based offset, and a negative one is clamped to 0.
                var first = Math.Max(0, (int?)call.Body["RegInicial"] ?? 0);
                // Rows are numbered from first + 1. With 45 matches and RegInicial 20, rows 21 to
                // 40 come back, each with TotalRegs 45. RegInicial 40 gives rows 41 to 45.
                return new JArray(all.Skip(first).Take(PageSize).Select((p, i) => Award(p, first + i + 1, all.Count)));
            });

            routes.Add("v1/catalogos/Destacados", call =>
            {
                var featured = Awards(store, call.Session.IdPrograma, TodosLosCatalogos, -1).Where(p => (bool?)p["Destacado"] == true).ToList();
                // The three groups are the same list from the first, second and third item, each
                // numbered from 1 with its own total. With 4 featured awards they hold 4, 3 and 2
                // rows. With one featured award the second and third groups are empty.
                return new
                {
                    DestacadosGrupo1 = featured.Select((p, i) => Award(p, i + 1, featured.Count)),
                    DestacadosGrupo2 = featured.Skip(1).Select((p, i) => Award(p, i + 1, featured.Count - 1)),
                    DestacadosGrupo3 = featured.Skip(2).Select((p, i) => Award(p, i + 1, featured.Count - 2))
                };
            });

            // The account's own security questions, each answer marked true or not.
            routes.Add("v1/cuentas/PreguntasSeguridad", call =>
            {
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                // The stored question rows are returned whole, answers included.
                return account == null ? null : new JArray(store.Where("preguntasSeguridad", "IDCuenta", (int)account["IDCuenta"]));
            });

            // The program's payment settings; the share payable in points is the program's.
            routes.Add("v1/pagos/ConfiguracionImpuestos", call =>
            {
                var program = store.Program(call.Session.IdPrograma);
                // The program's settings are keyed by the program id as a string. They are cloned
                // so the fields set below stay out of the store. Missing settings start as an
                // empty object.
                var config = (JObject)store.Data["configuracionPagos"]?[call.Session.IdPrograma.ToString()]?.DeepClone() ?? new JObject();
                config["IDPrograma"] = call.Session.IdPrograma;
                config["Programa"] = program?["Programa"];
                config["IDPais"] = program?["IdPais"];
                // PorcentajePagoEnPuntos defaults to 1, the whole price in points. Redeem uses the
                // same share as the lower bound of a mixed payment.
                config["PorcentajePagoEnPuntos"] = program?["PorcentajePagoEnPuntos"] ?? 1;
                config["redirecionAppUrl"] = GatewayUrl(call);
                return config;
            });

            // Money value (without tax) and tax rate of each cart line: points times the program's point value.
            routes.Add("v1/pagos/ImpuestosPremios", call =>
            {
                // Lines are numbered from 1 in cart order. An unknown award, or a line without
                // IDPremio, leaves points 0, so that line's money and points are all 0.
                var lines = (call.Body["Premios"] as JArray ?? new JArray()).OfType<JObject>().Select((line, i) =>
                {
                    var award = Awards(store, call.Session.IdPrograma, TodosLosCatalogos, -1).FirstOrDefault(p => (int)p["IDPremio"] == (int?)line["IDPremio"]);
                    var quantity = (int?)line["Cantidad"] ?? 0;
                    var points = (double?)award?["Puntos"] ?? 0;
                    // With 500 points, ValorPunto 20 and Cantidad 2, ValorUnitario is 10000,
                    // SubTotalItem 20000 and PuntosEquivalentes 1000. With no exchange rate stored
                    // the point value is 1.
                    var unit = points * PointValue(store, call.Session.IdPrograma);
                    return new
                    {
                        Item = i + 1,
                        IDPremio = (int?)line["IDPremio"] ?? 0,
                        IDCatalogo = (int?)award?["IDCatalogo"] ?? 0,
                        ValorUnitario = unit,
                        Cantidad = quantity,
                        PorcentajeImpuesto = (double?)award?["PorcentajeImpuesto"] ?? 0,
                        SubTotalItem = unit * quantity,
                        PuntosUnidad = points,
                        PuntosEquivalentes = points * quantity
                    };
                });
                return new { data = lines.ToList() };
            });

            // A points-only order, checked against the whole cart total.
            routes.Add("v1/redenciones/Redimir", call => Redeem(store, call, false));

            // Points and money split as the body says, within the program's share rules. The order
            // stays pending payment.
            routes.Add("v1/redenciones/RedimirPagoMixto", call => Redeem(store, call, true));

            // Unlike the other routes, this path starts with "/" and has no "v1". The account
            // comes from the query.
            routes.Add("/cuenta/Pedidos", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                // new JObject(OrderHead) copies the shared fields first; the initializer adds the
                // rest. Each award row repeats the order's state, date and money value. Its image
                // name is built from IDPremio, e.g. premio12.png. Observaciones carries the
                // redemption data text given in the cart.
                return new JArray(Orders(store, account).Select((o, i) => new JObject(OrderHead(o, i))
                {
                    ["FechaEntrega"] = o["FechaEntrega"],
                    ["FechaDespacho"] = o["FechaDespacho"],
                    ["PersonaReclama"] = o["PersonaReclama"],
                    ["Direccion"] = o["Direccion"],
                    ["IDTransaccion"] = o["IDPedido"].ToString(),
                    ["lstPremios"] = new JArray(o["Items"].Select((item, n) => new JObject
                    {
                        ["Item"] = n + 1,
                        ["IDPremio"] = item["IDPremio"],
                        ["Nombre"] = item["Nombre"],
                        ["Cantidad"] = item["Cantidad"],
                        ["IDCaracteristica"] = (int?)item["IDCaracteristica"] ?? 0,
                        ["Caracteristica"] = item["Caracteristica"],
                        ["PuntosXUnidad"] = item["PuntosXUnidad"],
                        ["IDEstado"] = o["IDEstado"],
                        ["Estado"] = o["Estado"],
                        ["FechaEstado"] = o["Fecha"],
                        ["ValorEnDinero"] = o["ValorEnDinero"],
                        ["ImagenPremio"] = "premio" + item["IDPremio"] + ".png",
                        ["CodigoQR"] = item["CodigoQR"],
                        ["Observaciones"] = item["DatosRedencion"]
                    }))
                }));
            });

            routes.Add("v1/cuentas/PedidosCuenta", call =>
            {
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                // Shorter order list for the body's IDCuenta: the shared fields, the address and
                // only id, name and quantity for each award.
                return new JArray(Orders(store, account).Select((o, i) => new JObject(OrderHead(o, i))
                {
                    ["Direccion"] = o["Direccion"],
                    ["lstPremios"] = new JArray(o["Items"].Select(item => new JObject { ["IDPremio"] = item["IDPremio"], ["Nombre"] = item["Nombre"], ["Cantidad"] = item["Cantidad"] }))
                }));
            });

            // The payment gateway's page: no payment is made here, the order stays unpaid.
            routes.Add("pagos/Pasarela", call =>
            {
                // An unknown order leaves IDPedido and Estado null. The answer is always
                // NO_PAGADO, and nothing in the store changes.
                var order = store.Find("pedidos", "IDPedido", call.QInt("idPedido"));
                Backend.Log($"payment gateway: order {call.Q("idPedido")} not paid");
                return new { estado = "NO_PAGADO", mensaje = "El pago no fue realizado.", IDPedido = order?["IDPedido"], Estado = order?["Estado"] };
            }, true);
        }

        /// <summary>An order from the cart string "IDPremio_Cantidad_IDCaracteristica_Datos|...": checks the
        /// awards, the points (and with money, the mixed-payment rules), takes the points and stores it.</summary>
        static object Redeem(Store store, Call call, bool mixed)
        {
            // Every check comes before anything is stored. Any Failure therefore leaves the
            // account, the orders and the coupons untouched.
            var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
            if (account == null)
            {
                return null;
            }
            var program = store.Program((int)account["IDPrograma"]);
            var pointName = (string)program?["TipoPunto"] ?? "puntos";
            var items = new JArray();
            var awards = new JArray();
            // Lines are split on '|' with empty entries dropped. A missing string gives no lines,
            // which ends in the empty-cart failure.
            foreach (var line in ((string)call.Body["IDPremios_Cantidades"] ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
            {
                // At most four parts, so the fourth, free text, may hold '_'. "12_2_3_Talla
                // M_azul" gives 12, 2, 3 and "Talla M_azul".
                var parts = line.Split('_', 4);
                var award = Awards(store, (int)account["IDPrograma"], TodosLosCatalogos, -1).FirstOrDefault(p => p["IDPremio"].ToString() == parts[0]);
                // A missing or non-numeric quantity counts as 0. Like an unknown award, it fails
                // the whole order on the first bad line.
                var quantity = parts.Length > 1 && int.TryParse(parts[1], out var q) ? q : 0;
                if (award == null || quantity <= 0)
                {
                    return Failure($"El premio {parts[0]} no está disponible");
                }
                var redeemed = (JObject)award.DeepClone();
                redeemed["Cantidad"] = quantity;
                redeemed["ParametrosRedimir"] ??= new JArray(); // the success page reads the first item's list
                awards.Add(redeemed);
                // The third part picks a characteristic of the award by IDCaracteristica. No match
                // gives id 0 and an empty description.
                var feature = parts.Length > 2 ? award["lstCaracteristicas"]?.FirstOrDefault(f => f["IDCaracteristica"].ToString() == parts[2]) : null;
                // CodigoQR is the award's UUID, a dash and eight upper-case hex digits from a new
                // GUID. Two lines of the same award get different codes.
                items.Add(new JObject
                {
                    ["IDPremio"] = award["IDPremio"],
                    ["Nombre"] = award["Nombre"],
                    ["Cantidad"] = quantity,
                    ["IDCaracteristica"] = (int?)feature?["IDCaracteristica"] ?? 0,
                    ["Caracteristica"] = (string)feature?["Descripcion"] ?? "",
                    ["PuntosXUnidad"] = award["Puntos"],
                    ["DatosRedencion"] = parts.Length > 3 ? parts[3] : "",
                    ["CodigoQR"] = $"{award["UUID"]}-{Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant()}"
                });
            }
            if (items.Count == 0)
            {
                return Failure("No tienes productos en tu carrito de compra");
            }
            // MaximoItemsRedencion limits the sum of quantities, not the number of lines, and 0 or
            // missing means no limit. With a limit of 5, quantities 3 and 3 make 6 and fail.
            var max = (int?)program?["MaximoItemsRedencion"] ?? 0;
            if (max > 0 && items.Sum(i => (int)i["Cantidad"]) > max)
            {
                return Failure((string)program["MensajeErrorMaximoItemsRedencion"]);
            }
            var total = items.Sum(i => (double)i["PuntosXUnidad"] * (int)i["Cantidad"]);
            var balance = (double)account["SaldoPuntos"];
            var points = total;
            double money = 0;
            // In a mixed payment the points charged are MontoPuntos from the body, not the cart
            // total.
            if (mixed)
            {
                var config = store.Data["configuracionPagos"]?[account["IDPrograma"].ToString()];
                var share = (double?)program?["PorcentajePagoEnPuntos"] ?? 1;
                points = (double?)call.Body["MontoPuntos"] ?? 0;
                money = (double?)call.Body["MontoPagadoEnMoneda"] ?? 0;
                var minimum = (double?)config?["ValorPagoMinimo"] ?? 0;
                // The points must lie between floor(total × share) and total. With total 1000 and
                // share 0.3 the range is 300 to 1000, so 250 fails and so does 1200.
                if (points < Math.Floor(total * share) || points > total)
                {
                    return Failure($"Debes pagar entre {Math.Floor(total * share):N0} y {total:N0} {pointName}");
                }
                // ValorPagoMinimo comes from the program's payment settings, 0 when missing.
                if (money < minimum)
                {
                    return Failure($"El pago mínimo en en dinero es de {minimum.ToString("N0", CultureInfo.InvariantCulture)}");
                }
            }
            // The balance check covers both kinds of payment, against the points actually charged.
            if (points > balance)
            {
                return Failure($"Saldo insuficiente: tienes {balance:N0} {pointName} y el pedido requiere {points:N0}");
            }
            // The new order id comes from the pedidos list through NextId.
            var id = store.NextId("pedidos", "IDPedido");
            var person = store.Person((int)account["IDPersona"]);
            // A mixed order starts in state 2, "Pendiente de pago", and a plain one in state 1,
            // "Registrado".
            var order = new JObject
            {
                ["IDPedido"] = id,
                ["IDCuenta"] = account["IDCuenta"],
                ["Fecha"] = DateTime.Now,
                ["IDEstado"] = mixed ? 2 : 1,
                ["Estado"] = mixed ? "Pendiente de pago" : "Registrado",
                ["PuntosRedimidos"] = points,
                ["ValorEnDinero"] = money,
                ["IDDireccion"] = call.Body["IDDireccion"],
                ["IDContacto"] = call.Body["IDContacto"],
                ["Direccion"] = Address(store, person, (int?)call.Body["IDDireccion"] ?? 0),
                ["PersonaReclama"] = $"{person?["Nombres"]} {person?["Apellidos"]}",
                ["Items"] = items
            };
            // The order is added before the points move. NuevoSaldo below is read from the account
            // only after PaymentApi.Move has run.
            store.List("pedidos").Add(order);
            // A member offered the welcome kit (flag MostrarWelcomeKit) has now ordered it.
            (person?["Flags"] as JObject)?.Remove("MostrarWelcomeKit");
            // Move gets the points negated, typed "Redencion" and described as "Pedido" plus the
            // id.
            PaymentApi.Move(store, account, -points, "Redencion", "Pedido " + id);
            // Redimidos adds up across orders. It is what v1/cuentas/CuentaUsuario reports as
            // Redimidos.
            account["Redimidos"] = ((double?)account["Redimidos"] ?? 0) + points;
            Backend.Log($"order {id}: account {account["IDCuenta"]} redeemed {points} {pointName}" + (mixed ? $" and owes {money} in money" : ""));
            // IDCodigo 0 with an empty message marks success. Failure uses IDCodigo 1 and IDPedido
            // 0.
            var answer = new JObject
            {
                ["Errores"] = new JArray(new JObject { ["IDCodigo"] = 0, ["Mensaje"] = "" }),
                ["IDPedido"] = id,
                ["TotalPuntosPedido"] = points,
                ["IDCuenta"] = account["IDCuenta"],
                ["NuevoSaldo"] = account["SaldoPuntos"],
                ["Estado"] = order["Estado"],
                ["FechaPedido"] = order["Fecha"],
                ["lstPremios"] = awards
            };
            // The gateway data goes only with mixed orders. amount is the money cut to an int, so
            // 1234.9 becomes 1234. The parametros url carries idPedido, which the pagos/Pasarela
            // route reads.
            if (mixed)
            {
                var url = GatewayUrl(call);
                answer["PagoMixto"] = new JObject
                {
                    ["datos"] = new JObject
                    {
                        ["referenceCode"] = id.ToString(),
                        ["description"] = "Pedido " + id,
                        ["amount"] = (int)money,
                        ["currency"] = "COP",
                        ["buyerEmail"] = person?["Email"],
                        ["buyerFullName"] = order["PersonaReclama"],
                        ["redirecionAppUrl"] = url
                    },
                    ["parametros"] = new JObject { ["mensaje"] = "Completa el pago de tu pedido", ["url"] = url + "?idPedido=" + id }
                };
            }
            return answer;
        }

        static JObject Failure(string message) => new JObject { ["Errores"] = new JArray(new JObject { ["IDCodigo"] = 1, ["Mensaje"] = message }), ["IDPedido"] = 0 };

        /// <summary>
        /// NORLETRO_API_URL wins over Backend.DefaultUrl. A trailing '/' is trimmed so only one
        /// slash comes before "pagos/Pasarela".
        /// </summary>
        static string GatewayUrl(Call call) => (Environment.GetEnvironmentVariable("NORLETRO_API_URL") ?? Backend.DefaultUrl).TrimEnd('/') + "/pagos/Pasarela";

        /// <summary>
        /// ValorPunto of the program's exchange rate, keyed by program id as a string. It is 1 when
        /// no rate is stored.
        /// </summary>
        static double PointValue(Store store, int idPrograma) => (double?)store.Data["tasasCambio"]?[idPrograma.ToString()]?["ValorPunto"] ?? 1;

        /// <summary>The program's awards of one catalog (99999: all) and category (-1: all).</summary>
        static System.Collections.Generic.IEnumerable<JObject> Awards(Store store, int idPrograma, int idCatalogo, int idCategoria) =>
            store.Where("premios", "IDPrograma", idPrograma)
                .Where(p => (idCatalogo == TodosLosCatalogos || idCatalogo <= 0 || (int)p["IDCatalogo"] == idCatalogo) && (idCategoria <= 0 || (int)p["IDCategoria"] == idCategoria));

        /// <summary>
        /// The award is cloned so NroRegistro and TotalRegs stay out of the stored award.
        /// </summary>
        static JObject Award(JObject award, int row, int total)
        {
            var answer = (JObject)award.DeepClone();
            answer["NroRegistro"] = row;
            answer["TotalRegs"] = total;
            return answer;
        }

        /// <summary>What both order lists say of an order (its row number, id, state, points, date).</summary>
        static JObject OrderHead(JToken o, int i) => new JObject
        {
            ["num"] = i + 1,
            ["IDPedido"] = o["IDPedido"],
            ["Estado"] = o["Estado"],
            ["IDEstado"] = o["IDEstado"],
            ["PuntosRedimidos"] = o["PuntosRedimidos"],
            ["Fecha"] = o["Fecha"],
        };

        /// <summary>
        /// An account's orders, newest first by IDPedido. Row numbers in both order lists follow
        /// that order.
        /// </summary>
        static System.Collections.Generic.IEnumerable<JObject> Orders(Store store, JObject account) =>
            store.Where("pedidos", "IDCuenta", (int)account["IDCuenta"]).OrderByDescending(o => (int)o["IDPedido"]);

        /// <summary>The member's address with that id, else the one in their record.</summary>
        static string Address(Store store, JObject person, int idDireccion)
        {
            // The address is looked up among all stored addresses by IDDireccion alone. With no
            // match the person's own address is used. The trim removes a bare separator, so a
            // person with neither field gives "" rather than ", ".
            var address = store.List("direcciones").OfType<JObject>().FirstOrDefault(a => (int?)a["IDDireccion"] == idDireccion);
            return address != null ? $"{address["Direccion"]}, {address["Ciudad"]}" : $"{person?["Direccion"]}, {person?["Ciudad"]}".Trim(',', ' ');
        }

        /// <summary>Upper case, without accents, for a search.</summary>
        static string Plain(string text) =>
            new string((text ?? "").Normalize(System.Text.NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToUpperInvariant().Trim();
    }
}
