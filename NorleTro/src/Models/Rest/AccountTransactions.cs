/*
 * One row of an account's transaction history. Puntos is a string while SaldoPuntos is a double,
 * so arithmetic on Puntos needs parsing first.
 */
namespace NorleTro.Models.Rest
{
    public class AccountTransactions
    {
        public int num { get; set; }
        public int IDTransaccion { get; set; }
        public string FechaRegistroShort { get; set; }
        public string Puntos { get; set; }
        public string Estado { get; set; }
        public string TipoTransaccion { get; set; }
        public double SaldoPuntos { get; set; }
        public string CausalTransaccion { get; set; }
        public Error Error { get; set; }
    }
}
