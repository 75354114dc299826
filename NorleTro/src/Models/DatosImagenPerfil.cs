/*
 * Holds the data shown on a membership card image: account, holder name, membership number, card
 * background URL and card type id.
 */
namespace NorleTro.Models
{
    public class DatosImagenPerfil
    {
        public int IDCuenta { get; set; }
        public string Nombre { get; set; }
        public string NumeroMembresia { get; set; }
        public string UrlFondoTarjeta { get; set; }
        public int idTipoTarjetaMembresia { get; set; }
    }
}
