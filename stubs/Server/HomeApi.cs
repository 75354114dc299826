// Stand-in for the app's backend: home, account and points: side menu, parametric menus, card, points summary and history, transactions, orders of the account.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    /// <summary>
    /// Registers handlers on the routes for the signed-in member's card configuration, card image,
    /// password change and point views, reading and changing records in the routes' shared store.
    /// The point views all build on History, which orders the account's transactions newest first
    /// and gives each one the balance left after it. It starts from the stored SaldoPuntos and
    /// subtracts each movement's points once that movement is listed: with 500 and movements +200
    /// then -50, they show 500 and 300. Handlers that take an account id return null when
    /// OwnAccount yields no account.
    /// </summary>
    public static class HomeApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // The program's card configuration (326: the home's points header labels).
            routes.Add("v1/programas/ConfiguracionTarjeta", call =>
                store.Where("configuracionesTarjeta", "IDPrograma", call.Session.IdPrograma)
                    .FirstOrDefault(c => (int)c["NumFormulario"] == call.QInt("idConfiguracion")));

            // The member card's background: the program's card for the account's category (else its first).
            routes.Add("v1/cuentas/ImagenTarjeta", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                var cards = store.Where("tarjetas", "IDPrograma", (int)account["IDPrograma"]).ToList();
                var card = cards.FirstOrDefault(c => (string)c["Categoria"] == (string)account["Categoria"]) ?? cards.FirstOrDefault();
                var person = store.Person((int)account["IDPersona"]);
                return new
                {
                    IDCuenta = (int)account["IDCuenta"],
                    Nombre = $"{person["Nombres"]} {person["Apellidos"]}",
                    NumeroMembresia = (string)account["Uuid"],
                    UrlFondoTarjeta = (string)card?["UrlFondoTarjeta"],
                    idTipoTarjetaMembresia = (int?)card?["idTipoTarjetaMembresia"] ?? 0
                };
            });

            // The signed-in member changes the password: the current one must match.
            routes.Add("v1/usuarios/ModificarClave", call =>
            {
                var person = SessionApi.FindUser(store, (string)call.Body["Usuario"], (int?)call.Body["IDPrograma"] ?? 0);
                string error = null;
                if (person == null || (int)person["IDPersona"] != call.Session.IdPersona || (string)person["Password"] != (string)call.Body["Password"])
                {
                    error = "La clave actual no es correcta";
                }
                else if (string.IsNullOrEmpty((string)call.Body["NewPassword"]) || (string)call.Body["NewPassword"] != (string)call.Body["NewPasswordVerified"])
                {
                    error = "Las claves no coinciden";
                }
                if (error != null)
                {
                    return new { CambioExitoso = false, Error = new { IDCodigo = 1, Mensaje = error } };
                }
                person["Password"] = (string)call.Body["NewPassword"];
                Backend.Log($"password of {person["UserName"]} changed");
                return new { CambioExitoso = true };
            });

            // Points summary: the balance and every movement, newest first (type 1 bills, 2 missions, 4 the others).
            routes.Add("v1/cuentas/ResumenPuntos", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                if (account == null)
                {
                    return null;
                }
                var moves = History(store, account);
                return new
                {
                    Code = 0,
                    Message = "",
                    Data = new
                    {
                        IdAccount = (int)account["IDCuenta"],
                        BalancePoints = (double)account["SaldoPuntos"],
                        IssuedPoints = moves.Where(m => m.Points > 0).Sum(m => m.Points),
                        RedeemedPoints = -moves.Where(m => m.Points < 0).Sum(m => m.Points),
                        TransactionsAccounts = moves.Select((m, i) => new
                        {
                            Index = i + 1,
                            IdTransactions = m.Id,
                            RegistrationDate = m.Date,
                            IdTransactionType = m.Type,
                            TransactionType = TypeNames[m.Type],
                            CausalType = m.Kind,
                            Detail = m.Detail,
                            CutoffDate = m.Date,
                            Points = m.Points,
                            BalancePoints = m.Balance,
                            state = "Aprobada"
                        })
                    }
                };
            });

            // The account's transactions from RegInicial on, newest first.
            routes.Add("v1/cuentas/Transacciones", call =>
            {
                var account = AccountApi.OwnAccount(store, call, (int?)call.Body["IDCuenta"] ?? 0);
                return account == null ? null : History(store, account).Skip((int?)call.Body["RegInicial"] ?? 0).Select((m, i) => new
                {
                    num = i + 1,
                    IDTransaccion = m.Id,
                    FechaRegistroShort = m.Date.ToString("dd/MM/yyyy"),
                    Puntos = m.Points.ToString("N0", CultureInfo.InvariantCulture),
                    Estado = "Aprobada",
                    TipoTransaccion = m.Kind,
                    SaldoPuntos = m.Balance,
                    CausalTransaccion = m.Detail
                }).ToList();
            });

            // The movements grouped by kind (1 points, 2 bills, 3 missions).
            routes.Add("v1/cuentas/TransaccionesPorTipo", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                return account == null ? null : History(store, account).GroupBy(m => m.Type == 1 ? 2 : m.Type == 2 ? 3 : 1).OrderBy(g => g.Key).Select(g => new
                {
                    IDTipoTransaccion = g.Key,
                    Puntos = g.Sum(m => m.Points),
                    TipoTransaccion = g.Key == 2 ? "Facturas" : g.Key == 3 ? "Misiones" : "Transacciones",
                    Transacciones = g.Select((m, i) => new
                    {
                        num = i + 1,
                        IDTipoTransaccion = g.Key,
                        Puntos = m.Points,
                        FechaRegistroShort = m.Date.ToString("dd/MM/yyyy"),
                        TipoTransaccion = m.Kind,
                        Estado = "Aprobada",
                        CausalTransaccion = m.Detail,
                        MarcaEmision = new { Nombre = m.Brand, Propia = m.Brand == (string)store.Program((int)account["IDPrograma"])?["Programa"] },
                        SaldoPuntos = m.Balance
                    }).ToList()
                }).ToList();
            });

            // The brands that gave the account the most points, ranked.
            routes.Add("v1/cuentas/PuntosPorMarca", call =>
            {
                var account = AccountApi.OwnAccount(store, call, call.QInt("idCuenta"));
                return account == null ? null : History(store, account).Where(m => m.Points > 0 && m.Brand != null).GroupBy(m => m.Brand)
                    .Select(g => new { Brand = g.Key, Points = g.Sum(m => m.Points) }).OrderByDescending(b => b.Points)
                    .Select((b, i) => new { Posicion = i + 1, IDPersonaAfiliado = 0, PersonaAfiliada = b.Brand, Puntos = b.Points, Imagen = "" }).ToList();
            });
        }

        static readonly Dictionary<int, string> TypeNames = new Dictionary<int, string> { [1] = "Facturas", [2] = "Misiones", [4] = "Transacciones" };

        static readonly Dictionary<string, string> KindNames = new Dictionary<string, string>
        {
            ["Facturas"] = "Factura", ["Misiones"] = "Misión", ["Redencion"] = "Redención", ["Codigos"] = "Código",
            ["CanjeDinero"] = "Canje por dinero", ["Transferencia"] = "Transferencia", ["PagoServicios"] = "Pago de servicios", ["Acumulacion"] = "Acumulación"
        };

        record Move(int Id, DateTime Date, int Type, string Kind, string Detail, double Points, double Balance, string Brand);

        /// <summary>The account's movements newest first, each with the balance it left (worked back from today's).</summary>
        static List<Move> History(Store store, JObject account)
        {
            var balance = (double)account["SaldoPuntos"];
            var moves = new List<Move>();
            foreach (var t in store.Where("transactions", "IDCuenta", (int)account["IDCuenta"]).OrderByDescending(t => (DateTime)t["Fecha"]).ThenByDescending(t => (int)t["IDTransaccion"]))
            {
                var kind = (string)t["Tipo"];
                var points = (double)t["Puntos"];
                moves.Add(new Move((int)t["IDTransaccion"], (DateTime)t["Fecha"], kind == "Facturas" ? 1 : kind == "Misiones" ? 2 : 4,
                    KindNames.TryGetValue(kind ?? "", out var name) ? name : kind, (string)t["Descripcion"], points, balance, (string)t["Marca"]));
                balance -= points;
            }
            return moves;
        }
    }
}
