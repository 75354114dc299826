/*
 * Plain data holder for a numeric error code and its message.
 */
namespace NorleTro.Models.Custom
{
    public class Error
    {
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }
}
