/*
 * Payable service offered in a catalog. It holds catalog, campaign, point, program and award ids,
 * names, the points price and money value, country, currency, provider and an external product
 * code.
 */
namespace NorleTro.Models.Rest
{
    public class Servicio
    {
        public int IDCatalogo { get; set; }
        public int IDCampana { get; set; }
        public int IDPunto { get; set; }
        public int IDPrograma { get; set; }
        public int IDPremio { get; set; }
        public string NombreCorto { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// An int flag rather than a bool, so callers compare it numerically.
        /// </summary>
        public int PermitePtosVariables { get; set; }
        /// <summary>
        /// Puntos is the points price and Valor a separate money amount in the currency given by
        /// IDMoneda.
        /// </summary>
        public double Puntos { get; set; }
        public int IDClasePremio { get; set; }
        public string Imagen { get; set; }
        public int IDPais { get; set; }
        public int IDMoneda { get; set; }
        public double Valor { get; set; }
        public string CodigoProductoExterno { get; set; }
        public int IDProveedor { get; set; }
    }
}
