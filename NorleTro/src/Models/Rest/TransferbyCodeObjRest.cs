/*
 * Transfer request with the page, origin and destination accounts, and the value as a double.
 */
namespace NorleTro.Models.Rest
{
    public class TransferbyCodeObjRest
    {
        public int IDPagina { get; set; }
        public int IDCuentaOrigen { get; set; }
        public int IDCuentaDestino { get; set; }
        public double Valor { get; set; }
    }
}
