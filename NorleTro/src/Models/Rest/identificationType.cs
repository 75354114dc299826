/*
 * Pairs an IdTipoIdentificacion value with a Nombre display text.
 */
namespace NorleTro.Models.Rest
{
    public class IdentificationType
    {
        public int IdTipoIdentificacion { get; set; }
        public string Nombre { get; set; }
    }
}
