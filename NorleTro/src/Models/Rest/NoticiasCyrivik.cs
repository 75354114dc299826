/*
 * Wrapper holding a list of Noticia items under Noticias.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class NoticiasCyrivik
    {
        public List<Noticia> Noticias { get; set; }
    }
}
