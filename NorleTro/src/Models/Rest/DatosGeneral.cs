/*
 * Generic coded entry with two descriptions and a Vigente flag.
 */
namespace NorleTro.Models.Rest
{
    public class DatosGeneral
    {
        public int IDCodigo { get; set; }
        public string Descripcion1 { get; set; }
        public string Descripcion2 { get; set; }
        public bool Vigente { get; set; }
    }
}
