/*
 * Shows one news item. It reads the `Noticia` passed under `NewsItemSelected`, from normal
 * navigation or from a push-notification path, then sets the title, the web address of its HTML
 * body and its detail image. Both entry points go through `CallNews`, which hides the loading
 * popup when it succeeds.
 */
using System;
using NorleTro.Helpers;

namespace NorleTro.ViewModels
{
    using NorleTro.Controls;
    using NorleTro.DataAccess;
    using NorleTro.Models;
    using NorleTro.Models.Enums;
    using NorleTro.Models.Rest;
    using NorleTro.Services;
    using MvvmHelpers;
    using MvvmHelpers.Commands;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Xamarin.Forms;

    public class NewsDetailPageViewModel : ViewModelBase
    {
        public string _SourceUrl;
        private string _imageUrl;

        public NewsDetailPageViewModel(INavigationService navigationService)
        {
        }

        #region Propiedades

        public string Title { get; set; } = "Detalle de la noticia";

        public Noticia NewsItemSelected { get; set; }

        public string SourceUrl
        {
            get => _SourceUrl;
            set => SetProperty(ref _SourceUrl, value);
        }
        public string ImageUrl
        {
            get => _imageUrl;
            set => SetProperty(ref _imageUrl, value);
        }

        #endregion Propiedades

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            this.CallNews(parameters);
        }

        /// <summary>
        /// Any exception, such as a missing or mistyped parameter, is only written to the console,
        /// and the loading popup is not hidden in that case.
        /// </summary>
        public void CallNews(INavigationParameters parameters)
        {
            try
            {
                this.NewsItemSelected = (Noticia)parameters["NewsItemSelected"];
                this.Title = NewsItemSelected.Asunto;
                // Appends the account, program and person IDs as a query string. Example: with
                // `HtmlURL` `a.html` and IDs 5, 2 and 9, the result is
                // `a.html?IDCuenta=5&IDPrograma=2&IDPersona=9`.
                this.SourceUrl = NewsItemSelected.HtmlURL + $"?IDCuenta={App.CurrentAccount.IDCuenta}&IDPrograma={App.CurrentAccount.IDPrograma}&IDPersona={App.CurrentAccount.IDPersona}";
                this.ImageUrl = NewsItemSelected.ImagenDetalleURL;
                var stringtagueo = Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Widgets);
                App.Instance.HidePopup();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Entry point for opening the detail from a push notification. It runs the same path as
        /// `OnNavigatedTo`.
        /// </summary>
        public void GetParameterFromPageWithPushNotification(INavigationParameters parameters)
        {
            this.CallNews(parameters);
        }
    }
}
