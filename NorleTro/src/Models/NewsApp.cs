/*
 * Holds one news item: its id, subject, category, publication date as text, and body as an HTML
 * string for rendering.
 */
using FFImageLoading.Svg.Forms;
using NorleTro.Views;
using Xamarin.Forms;

namespace NorleTro.Models
	{
    	public class NewsApp
    	{
	        public string IdNoticia { get; set; }
	        public string Asunto { get; set; }
	        public string HtmlContenido { get; set; }
	        public string Categoria { get; set; }
	        public string FechaPublicacion { get; set; }		

        }
	}
