/*
 * Carries an exchange between points and money for an account: base points and value, the
 * calculated points and value, and the names of the currency and the points unit.
 */
namespace NorleTro.Models
{
    public class ExchangeRate
    {
        public int IDCuenta { get; set; }
        public double iPuntos { get; set; }
        public double iValor { get; set; }
        public double puntosCalculados { get; set; }
        public double valorCalculado { get; set; }
        public string nombreMoneda { get; set; }
        public string NombrePunto { get; set; }
    }
}
