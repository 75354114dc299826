using System;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Models;
using Prism.Navigation;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Shows a home widget of type 2 inside the app, reached from the home page or a push
    /// notification; its page is opened with the same session parameters the home page gives the
    /// other widgets in the browser.
    /// </summary>
    public class WidgetDetailPageViewModel : ViewModelBase
    {
        private string _title;
        private string _sourceUrl;
        private string _imageUrl;

        public Widget NewsItemSelected { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string SourceUrl
        {
            get => _sourceUrl;
            set => SetProperty(ref _sourceUrl, value);
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            CallWidget(parameters);
        }

        public void GetParameterFromPageWithPushNotification(INavigationParameters parameters)
        {
            CallWidget(parameters);
        }

        private void CallWidget(INavigationParameters parameters)
        {
            try
            {
                NewsItemSelected = (Widget)parameters["NewsItemSelected"];
                Title = NewsItemSelected.Titulo;
                SourceUrl = NewsItemSelected.URL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={App.CurrentProgram.IdPrograma}&" +
                            $"id_despliegue=home_principal&Latitud={0}&Longitud={0}&idSession={Settings.SessionId}";
                ImageUrl = NewsItemSelected.Imagen;
                App.Instance.HidePopup();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
