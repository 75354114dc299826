/*
 * Redemption request for an account. It packs the award and quantity list into one string and
 * holds external invoice, reservation and product references, a date kept as text, and integer
 * amounts. It also has a confirmation flag, address, contact and authorization code.
 */
namespace NorleTro.Models.Custom
{
    public class RequestRedencion
    {

        public int IDCuenta { get; set; }
        public string IDPremios_Cantidades { get; set; }
        public string Observaciones { get; set; }
        public string NroFacturaExterna { get; set; }
        public string NroReserva { get; set; }
        public string Fecha { get; set; }
        public string CodigoProductoExterno { get; set; }
        /// <summary>
        /// All amounts are ints, so a fractional currency or point value cannot be carried by this
        /// request.
        /// </summary>
        public int IDMoneda { get; set; }
        public int MontoPuntos { get; set; }
        public int MontoPagadoEnMoneda { get; set; }
        public int MontoImpuestos { get; set; }
        public int MontoTotal { get; set; }
        public int MontoBaseMargenCyrivik { get; set; }
        public int MontoMargenCyrivik { get; set; }
        public bool EsPedidoConfirmado { get; set; }
        public int IDDireccion { get; set; }
        public int IDContacto { get; set; }

        public string CodigoDeAutorizacion { get; set; }

      


    }
}
