/*
 * Service payment validation data. It holds the external product code, reference and extra data,
 * account, service value, result message and error code, requested and available points, and point
 * name. It also holds award, person, campaign, catalog, point, program, order, payment code,
 * origin and award class identifiers, plus the person name.
 */
namespace NorleTro.Models.Rest
{
    public class ValidacionServicio
    {
     
        public string CodigoProductoExterno { get; set; }
        public string NumeroReferencia { get; set; }
        public string DataExtra { get; set; }
        public int IDCuenta { get; set; }
       public double ValorServicio { get; set; }
        public string Mensaje { get; set; }
        public string CodigoError { get; set; }
        public double PuntosSolicitados { get; set; }
        public double PuntosDisponibles { get; set; }
        public string NombrePunto { get; set; }
        
        public int IDPremio { get; set; }
        public int IDPersonaCuenta { get; set; }
        public int IDPersonaAutenticada { get; set; }
        public int IDCampana { get; set; }
        public int IDCatalogo { get; set; }
        public int IDPunto { get; set; }
        public int IDPrograma { get; set; }
        /// <summary>
        /// IDPedido is a string here but an int in PedidoPremio and ResponseRedencionPagoMixto, so
        /// moving it between them needs conversion.
        /// </summary>
        public string IDPedido { get; set; }
        public string CodigoPago { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDClasePremio { get; set; }    
        public string NombrePersona { get; set; }
    }
}
