/*
 * Error detail made of a numeric code and a message.
 */
namespace NorleTro.Models.Rest
{
    public class Error
    {
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }
}
