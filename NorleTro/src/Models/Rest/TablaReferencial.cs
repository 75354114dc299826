/*
 * Reference-table entry with a string code and one description.
 */
namespace NorleTro.Models.Rest
{
    public class TablaReferencial
    {
        public string Codigo { get; set; }
        public string Descripcion1 { get; set; }
    }
}
