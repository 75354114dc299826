/*
 * Menu or help entry for a page. It holds access permission, texts, a redirection URL, an icon, an
 * object type and an error.
 */
namespace NorleTro.Models.Rest
{
    public class ItemsHelps
    {
        public int IDPagina { get; set; }
        public int IDMenu { get; set; }
        public bool PermitirAcceso { get; set; }
        public string MenuTexto { get; set; }
        public string Message { get; set; }
        public string SubTitle { get; set; }
        public string URLRedirection { get; set; }
        public string Icon { get; set; }
        public string ObjectType { get; set; }
        public Error Error { get; set; }
    }
}
