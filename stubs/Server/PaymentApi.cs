// Stand-in for the app's backend: codes, transfers, payments and recharges: code redemption, transfers, points for money, services, recharges, contact us, parametric menus.
using System;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class PaymentApi
    {
        const int CategoriaRecargas = 115;
        const double LimiteDiarioTransferencia = 1000000;

        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // A printed or product code (QR or EAN-13) adds its points once; the answer is the text
            // the app shows as it is.
            routes.Add("Autorizador/codigo", call =>
            {
                var account = Own(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                var code = store.Where("codigos", "IDPrograma", (int)account["IDPrograma"])
                    .FirstOrDefault(c => string.Equals((string)c["Codigo"], ((string)call.Body["Codigo"])?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (code == null)
                {
                    return "El código ingresado no es válido.";
                }
                if (code["IDCuentaRedime"] != null)
                {
                    return "Este código ya fue redimido.";
                }
                var points = (double)code["Puntos"];
                code["IDCuentaRedime"] = account["IDCuenta"];
                Move(store, account, points, "Codigos", "Código " + code["Codigo"]);
                return $"¡Código redimido! Se abonaron {points:0} {PointName(store, account)} a tu cuenta. Tu nuevo saldo es {(double)account["SaldoPuntos"]:0}.";
            });

            // (idCuenta, 1, 0) names the point and the money; (idCuenta, 0, money) gives the whole
            // points the money takes and the money those points are worth.
            routes.Add("v1/pagos/TasaDeCambio", call =>
            {
                var account = Own(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                var rate = Rate(store, account);
                double.TryParse(call.Q("iValor"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var money);
                var points = money > 0 ? Points(store, account, money) : call.QInt("iPuntos");
                return new
                {
                    IDCuenta = (int)account["IDCuenta"],
                    iPuntos = points,
                    iValor = money > 0 ? points * (double)rate["ValorPunto"] : 0,
                    puntosCalculados = points,
                    valorCalculado = points * (double)rate["ValorPunto"],
                    nombreMoneda = (string)rate["NombreMoneda"],
                    NombrePunto = PointName(store, account)
                };
            });

            // Points for money: the points are taken and a cash-out code is issued.
            routes.Add("v1/pagos/RedencionPuntosPorDinero", call =>
            {
                var account = Own(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                var amount = (double?)call.Body["Monto"] ?? 0;
                var points = Points(store, account, amount);
                var error = amount <= 0 ? "El monto a canjear debe ser mayor a 0"
                    : points > (double)account["SaldoPuntos"] ? $"No tienes {PointName(store, account)} suficientes para canjear {amount:0} {Rate(store, account)["NombreMoneda"]}"
                    : null;
                if (error != null)
                {
                    return new { Errores = new[] { new { IDCodigo = 1, Mensaje = error } } };
                }
                var order = store.NextId("canjesDinero", "IDPedido");
                var code = "PXD" + RandomNumberGenerator.GetInt32(0, 1000000000).ToString("D9");
                Move(store, account, -points, "CanjeDinero", $"Canje por {amount:0} {Rate(store, account)["NombreMoneda"]}");
                store.List("canjesDinero").Add(new JObject { ["IDPedido"] = order, ["IDCuenta"] = account["IDCuenta"], ["Monto"] = amount, ["Puntos"] = points, ["CodigoQR"] = code, ["Fecha"] = DateTime.Now });
                return new { CodigoQR = code, IPDedido = order, NuevoSaldo = (double)account["SaldoPuntos"], Errores = new object[0] };
            });

            // The code a member shows to receive points is their account's Uuid.
            routes.Add("v1/transferencias/ValidarCodigo", call =>
            {
                var account = Own(store, call, (int?)call.Body["IdCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                var target = store.Where("accounts", "IDPrograma", (int)account["IDPrograma"])
                    .FirstOrDefault(a => (string)a["Uuid"] == ((string)call.Body["Codigo"])?.Trim());
                if (target == null)
                {
                    return new { IDCodigo = 1, Mensaje = "El código no pertenece a un afiliado del programa" };
                }
                var person = store.Person((int)target["IDPersona"]);
                return new { IDCodigo = 0, Mensaje = "", IDCuentaDestino = (int)target["IDCuenta"], NombreDestino = $"{person["Nombres"]} {person["Apellidos"]}", EmailDestino = (string)person["Email"] };
            });

            // Valor is money; the points it is worth move from the session's account to the other.
            routes.Add("v1/transferencias/Transferir", call =>
            {
                var from = Own(store, call, (int?)call.Body["IDCuentaOrigen"] ?? 0);
                if (from == null)
                {
                    return null;
                }
                var to = store.Account((int?)call.Body["IDCuentaDestino"] ?? 0);
                var amount = (double?)call.Body["Valor"] ?? 0;
                var points = Points(store, from, amount);
                var today = store.Where("transferencias", "IDCuentaOrigen", (int)from["IDCuenta"]).Where(t => ((DateTime)t["Fecha"]).Date == DateTime.Today).Sum(t => (double)t["Valor"]);
                var error = to == null || to == from || (int)to["IDPrograma"] != (int)from["IDPrograma"] ? (1, "La cuenta de destino no es válida")
                    : amount <= 0 ? (2, "El valor a transferir debe ser mayor a 0")
                    : points > (double)from["SaldoPuntos"] ? (3, $"No tienes {PointName(store, from)} suficientes para esta transacción")
                    : today + amount > LimiteDiarioTransferencia ? (4, $"Superaste el monto máximo de transferencia diaria ({LimiteDiarioTransferencia:0})")
                    : (0, null);
                if (error.Item1 != 0)
                {
                    return new { IDCodigo = error.Item1, Mensaje = error.Item2 };
                }
                var fromName = Name(store, from);
                var toName = Name(store, to);
                var idFrom = Move(store, from, -points, "Transferencia", "Transferencia a " + toName);
                var idTo = Move(store, to, points, "Transferencia", "Transferencia de " + fromName);
                var now = DateTime.Now;
                store.List("transferencias").Add(new JObject { ["IDCuentaOrigen"] = from["IDCuenta"], ["IDCuentaDestino"] = to["IDCuenta"], ["Valor"] = amount, ["Puntos"] = points, ["Fecha"] = now });
                return new
                {
                    IDCodigo = 0,
                    Mensaje = "Transferencia exitosa",
                    IDTransaccionOrigen = idFrom,
                    IDTransaccionDestino = idTo,
                    IDCuentaOrigen = (int)from["IDCuenta"],
                    IDCuentaDestino = (int)to["IDCuenta"],
                    NombreCuentaOrigen = fromName,
                    NombreCuentaDestino = toName,
                    NuevoSaldoCuentaOrigen = (double)from["SaldoPuntos"],
                    NuevoSaldoCuentaDestino = (double)to["SaldoPuntos"],
                    Valor = amount,
                    FechaTransaccion = now
                };
            });

            routes.Add("v1/servicios/Categorias", call => store.List("categoriasServicio"));

            routes.Add("v1/servicios/Servicios", call => new JArray(store.Where("servicios", "IDPrograma", call.Session.IdPrograma)
                .Where(s => (int)s["IDCategoria"] == call.QInt("idCategoria") && (int)s["IDClasePremio"] == call.QInt("idClasePremio"))));

            routes.Add("v1/servicios/OperadoresCelular", call => store.List("operadoresCelular"));

            // A pending bill of the provider with that reference: holder, amount and the points it
            // takes.
            routes.Add("v1/servicios/ValidarReferencia", call =>
            {
                var account = Own(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                var service = Service(store, account, (int?)call.Body["IDPremio"] ?? 0);
                var bill = Bill(store, (int?)call.Body["IDPremio"] ?? 0, (string)call.Body["Referencia"]);
                if (service == null || bill == null)
                {
                    return new { CodigoError = "1", Mensaje = "No encontramos una factura pendiente con esa referencia" };
                }
                var answer = Payment(store, account, service, (double)bill["ValorServicio"]);
                answer["NumeroReferencia"] = bill["Referencia"];
                answer["NombrePersona"] = bill["NombrePersona"];
                answer["DataExtra"] = bill["IDFactura"].ToString();
                return answer;
            });

            // A bill (by reference) or a top-up (phone and operator) paid with points.
            routes.Add("v1/servicios/Pagar", call =>
            {
                var account = Own(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                if (account == null)
                {
                    return null;
                }
                var service = Service(store, account, (int?)call.Body["IDPremio"] ?? 0);
                var amount = (double?)call.Body["Valor"] ?? 0;
                var recharge = service != null && (int)service["IDCategoria"] == CategoriaRecargas;
                var phone = (string)call.Body["Celular"] ?? "";
                var bill = recharge ? null : Bill(store, (int?)call.Body["IDPremio"] ?? 0, (string)call.Body["Referencia"]);
                var error = service == null ? "El servicio no está disponible"
                    : recharge && (phone.Length != 10 || !phone.All(char.IsDigit)) ? "El número celular debe tener 10 dígitos"
                    : recharge && !store.List("operadoresCelular").Any(o => (string)o["SubCodigo"] == (string)call.Body["Operador"]) ? "Seleccione un operador válido"
                    : !recharge && (bill == null || (double)bill["ValorServicio"] != amount) ? "No encontramos una factura pendiente con esa referencia"
                    : amount <= 0 ? "El valor a pagar debe ser mayor a 0"
                    : Points(store, account, amount) > (double)account["SaldoPuntos"] ? $"No tienes {PointName(store, account)} suficientes para este pago"
                    : null;
                if (error != null)
                {
                    return new { CodigoError = "2", Mensaje = error };
                }
                var answer = Payment(store, account, service, amount);
                var points = (double)answer["PuntosSolicitados"];
                var id = store.NextId("pagosServicio", "IDPedido");
                var code = "PS" + RandomNumberGenerator.GetInt32(0, 100000000).ToString("D8");
                Move(store, account, -points, "PagoServicios", $"{service["NombreCorto"]} {(recharge ? phone : (string)bill["Referencia"])}");
                if (bill != null)
                {
                    bill["Pagada"] = true;
                }
                store.List("pagosServicio").Add(new JObject { ["IDPedido"] = id, ["IDCuenta"] = account["IDCuenta"], ["IDPremio"] = service["IDPremio"], ["Referencia"] = bill?["Referencia"], ["Celular"] = recharge ? phone : null, ["Operador"] = recharge ? call.Body["Operador"] : null, ["Valor"] = amount, ["Puntos"] = points, ["CodigoPago"] = code, ["Fecha"] = DateTime.Now });
                answer["Mensaje"] = "Pago realizado con éxito";
                answer["PuntosDisponibles"] = account["SaldoPuntos"];
                answer["IDPedido"] = id.ToString();
                answer["CodigoPago"] = code;
                answer["NumeroReferencia"] = bill?["Referencia"];
                answer["Celular"] = recharge ? phone : null;
                answer["Operador"] = recharge ? call.Body["Operador"] : null;
                return answer;
            });

            // The program's parametric menus (10 help, 11 profile, 17 WhatsApp button), kept in the seed
            // by program and menu id; a menu the program lacks is not found.
            routes.Add("v1/programas/MenuParametrico", call =>
            {
                var menu = store.Data["menusParametricos"]?[call.Session.IdPrograma.ToString()]?[call.QInt("idMenu").ToString()];
                call.Status = menu == null ? 404 : 200;
                return menu ?? (object)new { Message = "El menú no existe" };
            });

            // The message is kept as a ticket and mailed to the program's support (the log).
            routes.Add("v1/contactenos/Guardar", call =>
            {
                var person = store.Person(call.Session.IdPersona);
                var text = ((string)call.Body["strMensaje"])?.Trim();
                var user = (string)call.Body["Usuario"];
                var error = !string.Equals(user, (string)person["UserName"], StringComparison.OrdinalIgnoreCase) && !string.Equals(user, (string)person["Email"], StringComparison.OrdinalIgnoreCase) ? "El usuario no corresponde a la sesión"
                    : string.IsNullOrEmpty(text) ? "El mensaje es obligatorio"
                    : null;
                if (error != null)
                {
                    return new { RegistroExitoso = false, EnvioCorreoExitoso = false, lstErrores = new[] { new { IDCodigo = 1, Mensaje = error } } };
                }
                var ticket = store.NextId("contactenos", "IDTicket");
                store.List("contactenos").Add(new JObject { ["IDTicket"] = ticket, ["IDCuenta"] = call.Session.IdCuenta, ["IDPrograma"] = call.Session.IdPrograma, ["Mensaje"] = text, ["Fecha"] = DateTime.Now });
                Backend.Log($"mail to soporte of program {call.Session.IdPrograma}: ticket {ticket} from {person["Email"]}: {text}");
                var reply = $"Recibimos tu mensaje (caso {ticket}). Te responderemos al correo {person["Email"]}.";
                return new { IDTicket = ticket, RegistroExitoso = true, EnvioCorreoExitoso = true, MensajeFinal = reply, lstErrores = new[] { new { IDCodigo = 0, Mensaje = reply } } };
            });
        }

        /// <summary>The account asked for, if it is the session's own; otherwise 403.</summary>
        static JObject Own(Store store, Call call, int idCuenta) => AccountApi.OwnAccount(store, call, idCuenta);

        /// <summary>The program's money value of one point and the money's name.</summary>
        static JObject Rate(Store store, JObject account) => (JObject)store.Data["tasasCambio"][account["IDPrograma"].ToString()];

        /// <summary>The whole points an amount of money takes (rounded up).</summary>
        static double Points(Store store, JObject account, double money) => Math.Ceiling(money / (double)Rate(store, account)["ValorPunto"]);

        static string PointName(Store store, JObject account) => (string)store.Program((int)account["IDPrograma"])?["TipoPunto"] ?? "puntos";

        static string Name(Store store, JObject account)
        {
            var person = store.Person((int)account["IDPersona"]);
            return $"{person["Nombres"]} {person["Apellidos"]}";
        }

        static JObject Service(Store store, JObject account, int idPremio) =>
            store.Where("servicios", "IDPrograma", (int)account["IDPrograma"]).FirstOrDefault(s => (int)s["IDPremio"] == idPremio);

        static JObject Bill(Store store, int idPremio, string reference) =>
            store.Where("facturasServicio", "IDPremio", idPremio).FirstOrDefault(b => (string)b["Referencia"] == reference?.Trim() && !((bool?)b["Pagada"] ?? false));

        /// <summary>A service payment's answer: the service, the amount and the points it takes.</summary>
        static JObject Payment(Store store, JObject account, JObject service, double amount) => new JObject
        {
            ["CodigoError"] = "0",
            ["Mensaje"] = "",
            ["IDCuenta"] = account["IDCuenta"],
            ["IDPrograma"] = account["IDPrograma"],
            ["IDPremio"] = service["IDPremio"],
            ["IDClasePremio"] = service["IDClasePremio"],
            ["IDCatalogo"] = service["IDCatalogo"],
            ["CodigoProductoExterno"] = service["CodigoProductoExterno"],
            ["NombreServicio"] = service["NombreCorto"],
            ["ValorServicio"] = amount,
            ["PuntosSolicitados"] = Points(store, account, amount),
            ["PuntosDisponibles"] = account["SaldoPuntos"],
            ["NombrePunto"] = PointName(store, account)
        };

        /// <summary>Adds points to the account (negative: takes them) and records it; the transaction id.</summary>
        internal static int Move(Store store, JObject account, double points, string kind, string description)
        {
            account["SaldoPuntos"] = (double)account["SaldoPuntos"] + points;
            var id = store.NextId("transactions", "IDTransaccion");
            store.List("transactions").Add(new JObject { ["IDTransaccion"] = id, ["IDCuenta"] = account["IDCuenta"], ["Tipo"] = kind, ["Puntos"] = points, ["Descripcion"] = description, ["Fecha"] = DateTime.Now });
            return id;
        }
    }
}
