/*
 * Request data for paying a service: an amount in Valor, an operator, a phone number, a reference,
 * extra data, and account and award ids.
 */
namespace NorleTro.Models.Rest
{
    public class DataPayService
    {
        public string DataExtra { get; set; }
        public double Valor { get; set; }
        public string Operador { get; set; }
        public string Celular { get; set; }
        public int IDCuenta { get; set; }
        public int IDPremio { get; set; }
        public string Referencia { get; set; }
    }
}
