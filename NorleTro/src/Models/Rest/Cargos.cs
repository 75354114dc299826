/*
 * Holds an IDTipoIdentificacion value alongside a Nombre text.
 */
namespace NorleTro.Models.Rest
{
    public class Cargos
    {
        public int IDTipoIdentificacion { get; set; }
        public string Nombre { get; set; }
    }
}
