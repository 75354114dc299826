/*
 * Holds the Url and Title for a web view page, both read from navigation parameters. The
 * constructor and OnNavigatedTo both hide the app's loading popup; OnNavigatedTo does so in
 * finally, so the popup closes even when reading the parameters fails.
 */
using NorleTro.Controls;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using Prism.Events;
using NorleTro.Events;
using NorleTro.Models;
using NorleTro.Models.Custom;
using Xamarin.Forms;
using NorleTro.Models.Rest;
using NorleTro.Helpers;
using NorleTro.DataAccess;
using Microsoft.AppCenter.Crashes;

namespace NorleTro.ViewModels
{
    public class WebViewPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        private string _url;

        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        public string Url
        {
            get => _url;
            set
            {
                try 
                { 
                    SetProperty(ref _url, value);
                }
                catch (Exception ex)
                {

                }
                }
        }


        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Title starts as an empty string rather than null, so a binding shows nothing until a
        /// "Title" parameter arrives.
        /// </summary>
        private string _title = string.Empty;

        public WebViewPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {            
            _navigationService = navigationService;
            _dialogService = dialogService;
            App.Instance.HidePopup();

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {


                // Each value is copied only when its key is present and non-null; otherwise the
                // previous Url or Title stays.
                if (parameters.ContainsKey("Url"))
                {
                    if(parameters["Url"] != null)
                    {
                        // A non-string value fails the cast; the exception is logged to Crashes
                        // and the popup still closes in finally.
                        Url = (string)parameters["Url"];
                    }


                } 

                if (parameters.ContainsKey("Title"))
                {
                    if(parameters["Title"] != null)
                    {
                        Title = (string)parameters["Title"];
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                App.Instance.HidePopup();
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
            // Only writes the parameters object to the console.
            Console.WriteLine(parameters);
        }
    }
}
