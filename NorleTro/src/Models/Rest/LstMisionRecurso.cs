/*
 * A mission or activity resource with its path, resource type, medium and state. HtmlVideo wraps
 * the path in an embeddable HTML page for a web view.
 */
using Xamarin.Forms;

namespace NorleTro.Models.Rest
{
    public class LstMisionRecurso
    {
        public int IDRecurso { get; set; }
        public int IDMision { get; set; }
        public int IDActividad { get; set; }
        public int IDTipoRecurso { get; set; }
        public int IDTipoMedio { get; set; }
        public string RutaRecurso { get; set; }
        public int IDEstado { get; set; }

        public HtmlWebViewSource HtmlVideo
        {
            get
            {
                // Only medium type 2 yields HTML: a full-size iframe whose src is RutaRecurso. Any
                // other medium returns null, so a bound view gets no source.
                if (IDTipoMedio == 2)
                {
                  return  new HtmlWebViewSource
                    {
                        Html = $"<html><body><iframe style='position:absolute;top:0;left:0;width:100%;height:100%' src='{RutaRecurso}' frameborder='0' allowfullscreen></iframe></body></html>"
                    };
                }

                return null;
            }
        }
    }
   
}
