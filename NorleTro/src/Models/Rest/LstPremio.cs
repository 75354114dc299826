namespace NorleTro.Models.Rest
{
    /// <summary>
    /// One award line inside an order. It holds quantities, points and money value, delivery and
    /// return counts, state with a reason, shipping data and who received it.
    /// </summary>
    public class LstPremio
    {
        public int IDPremio { get; set; }
        public string Nombre { get; set; }
        public int Item { get; set; }
        public int Cantidad { get; set; }
        public int IDCaracteristica { get; set; }
        public string ImagenPremio { get; set; }
        public string CodigoQR { get; set; }
        public string Observaciones { get; set; }
        public string Caracteristica { get; set; }
        /// <summary>
        /// Both PuntosXUnidad and ValorEnDinero are doubles. Any totals for the line must be worked
        /// out by callers from these and Cantidad.
        /// </summary>
        public double PuntosXUnidad { get; set; }
        public double ValorEnDinero { get; set; }
        public int CantidadEntregada { get; set; }
        public int CantidadDevuelta { get; set; }
        public int IDEstado { get; set; }
        public string Estado { get; set; }
        public int IDCausalEstado { get; set; }
        public string CausalEstado { get; set; }
        /// <summary>
        /// The dispatch, delivery and state dates are strings, not DateTime values.
        /// </summary>
        public string FechaDespacho { get; set; }
        public string FechaEntrega { get; set; }
        public string FechaEstado { get; set; }
        public string NroGuia { get; set; }
        public string IdentifPersonaRecibe { get; set; }
        public string NombrePersonaRecibe { get; set; }
    }
}
