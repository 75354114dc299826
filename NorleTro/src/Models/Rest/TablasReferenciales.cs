/*
 * Reference-table entry with a code, a description and a subcode.
 */
namespace NorleTro.Models.Rest
{
    public class TablasReferenciales
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string SubCodigo { get; set; }
    }
}
