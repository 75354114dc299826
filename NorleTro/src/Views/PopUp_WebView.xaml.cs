/*
 * Shows a popup holding a web view that loads the given URL, with margins chosen by whether a
 * button label and width are passed. The back handler closes the popup, and the forward handler
 * moves through the web view's history.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_WebView : PopupPage
    {
        public PopUp_WebView(string URL, string nombreBoton = null, string width = null)
        {
            InitializeComponent();

            try
            {
                // A non-null label sets the button text, and then any non-null width, whatever its
                // value, picks the inset margins.
                if (nombreBoton != null)
                {
                    TextBtn.Text = nombreBoton;
                    if (width != null)
                    {
                        frameWbView.Margin = new Thickness(10, 168, 10, 150);
                        frameWbBtn.Margin = new Thickness(0, 0, 0, 165);
                    }
                    else
                    {
                        frameWbView.Margin = new Thickness(0, 68, 0, 115);
                        frameWbBtn.Margin = new Thickness(0, 0, 0, 125);
                    }

                }
                else
                {
                    frameWbView.Margin = new Thickness(0, 68, 0, -15);
                    frameWbBtn.Margin = new Thickness(0, 0, 0, 15);
                }
                // A null URL throws here, and the catch below leaves the web view without a
                // source.
                webView.Source = new UrlWebViewSource
                {

                    Url = URL.ToString()
                };
            }
            catch (Exception)
            {

            }
        }

        async void OnBackButtonClicked(object sender, EventArgs e)
        {

            // Pops the topmost popup off the popup navigation stack.
            PopupNavigation.PopAsync();
        }

        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            // Skips GoForward when there is no forward history entry.
            if (webView.CanGoForward)
            {
                webView.GoForward();
            }
        }
    }
}
