/*
 * Error entry with a numeric code and a message, used by several response lists in these models.
 */
namespace NorleTro.Models.Rest
{
    public class LstErrore
    {
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }
}
