namespace NorleTro.Models
{
    /// <summary>
    /// Origin of a points movement (IDTipoTransaccion), starting at 1.
    /// </summary>
    public enum TipoPuntos
    {
        Transac_Puntos = 1,
        Facturas = 2,
        Misiones = 3
    }
}
