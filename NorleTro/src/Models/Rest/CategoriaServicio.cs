/*
 * Links an award class to a category, with a display title and a CSS class name.
 */
namespace NorleTro.Models.Rest
{
    public class CategoriaServicio
    {
        public int IDClasePremio { get; set; }
        public string ClasePremio { get; set; }
        public int IDCategoria { get; set; }
        public string Categoria { get; set; }
        public string Titulo { get; set; }
        public string ClaseCss { get; set; }
    }
}
