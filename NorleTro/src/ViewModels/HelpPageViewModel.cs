/*
 * Builds the help screen's content: an HTML page holding a single full-size iframe that points at
 * the current program's help resource URL, exposed through a bindable property.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using NorleTro.Models;
using NorleTro.Util;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class HelpPageViewModel : BindableBase
    {
        private HtmlWebViewSource _urlVideo;
        public string Title { get; set; } = "Ayuda";

        /// <summary>
        /// Reads App.CurrentProgram directly, so the program must already be loaded when this view
        /// model is created.
        /// </summary>
        public HelpPageViewModel()
        {
            UrlVideo = new HtmlWebViewSource {Html =
                "<html><body><iframe style='position:absolute;top:0;left:0;width:100%;height:100%' src='" + App.CurrentProgram.UrlRecursoAyuda + "' frameborder='0' allowfullscreen></iframe></body></html>" };
        }

        public HtmlWebViewSource UrlVideo
        {
            get => _urlVideo;
            set => SetProperty(ref _urlVideo, value);
        }
    }
}
