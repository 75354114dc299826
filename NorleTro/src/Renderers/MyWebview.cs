/*
 * WebView subclass that only adds two public fields, a url string and a SolicitudPagoMixto data
 * object.
 */
using NorleTro.Models.Custom;
using Xamarin.Forms;

namespace NorleTro.Renderers
{
    public class MyWebview : WebView
    {
        public string url;
        public  SolicitudPagoMixto data;

        public MyWebview()
        {
        }
    }
}
