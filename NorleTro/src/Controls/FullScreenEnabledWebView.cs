using Xamarin.Forms;

namespace NorleTro.Controls
{
    /// <summary>
    /// WebView whose videos may go full screen; that is the platform's part, so it adds nothing.
    /// </summary>
    public class FullScreenEnabledWebView : WebView
    {
    }
}
