/*
 * News item with title, subject, HTML content or an HTML URL, images, category, publication date,
 * a short message and an action text.
 */
using System;

namespace NorleTro.Models.Rest
{
    public class Noticia
    {
        public string Titulo { get; set; }
        public int IDNoticia { get; set; }
        public string Asunto { get; set; }
        /// <summary>
        /// The content may come inline as HtmlContenido or by address in HtmlURL.
        /// </summary>
        public string HtmlContenido { get; set; }
        public string Imagen { get; set; }
        public string ImagenURL { get; set; }
        public string ImagenDetalle { get; set; }
        public string ImagenDetalleURL { get; set; }
        public string HtmlURL { get; set; }
        public int IDCategoria { get; set; }
        public string Categoria { get; set; }
        /// <summary>
        /// A non-nullable DateTime, unlike the string dates used in several other models here.
        /// </summary>
        public DateTime FechaPublicacion { get; set; }
        public string MensajeCorto { get; set; }
        public string TextoAccionASeguir { get; set; }
    }
}
