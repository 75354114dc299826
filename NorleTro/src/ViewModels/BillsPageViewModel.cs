/*
 * Shows the bills of the account in Settings.IdCuenta and opens a bill's detail page when one is
 * tapped. Reload fills Gallery behind a loading popup and also fetches App.CurrentUserAccount if
 * it is not yet set. Reload runs from the constructor, on each navigation to the page, and
 * whenever EventSaveBill is published. The _procesando flag makes a call that arrives while a
 * reload is in flight return without doing anything.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Events;
using NorleTro.Helpers;
using NorleTro.Models;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace NorleTro.ViewModels{
    public class BillsPageViewModel: ViewModelBase{
        private readonly INavigationService _navigationService;
                private IPageDialogService _dialogService;
        private IEventAggregator _ea;

        public BillsPageViewModel(INavigationService navigationService, 
            IPageDialogService dialogService, IEventAggregator ea){
            try{
                _navigationService = navigationService;
                _dialogService = dialogService;
                _ea = ea;

                ItemTappedCommand = new DelegateCommand(OnItemTapped);
                Gallery = new List<Bill>();
                Reload(string.Empty);
                
                // Any EventSaveBill publication refreshes the list, and its string payload is
                // ignored by Reload.
                ea.GetEvent<EventSaveBill>().Subscribe(Reload);                
            }catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private string _title;
        public string PuntosAcomuladosTexto { get; set; } = $"{App.TipoPunto} acumulados";

        public string Title {
            get{ return _title; }
            set{ SetProperty(ref _title, value); }
        }

        private List<Bill> _gallery;

        public List<Bill> Gallery {
            get { return _gallery; }
            set { SetProperty(ref _gallery, value); }
        }

        private Bill _lastTappedItem;
        /// <summary>
        /// Set before the first await and cleared on both success and failure, so an overlapping
        /// call, such as the constructor's reload followed by OnNavigatedTo's, is skipped rather
        /// than run twice.
        /// </summary>
        private bool _procesando;

        public Bill LastTappedItem {
            get { return _lastTappedItem;}
            set { SetProperty(ref _lastTappedItem,value);}
        }        
        public DelegateCommand ItemTappedCommand { get; set; }

        /// <summary>
        /// Because this is async void and callers do not await it, Gallery is replaced only when
        /// the REST call finishes.
        /// </summary>
        private async void Reload(string obj)
        {            
            try{
                if (_procesando == false)
                {
                    App.Instance.ShowPopupLoading(false);
                    _procesando = true;
                    Gallery = await DataAccess.DataAccess.GetBillsRestAsync(Settings.IdCuenta);
                    if(App.CurrentUserAccount == null)
                    {
                        App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                    }
                    _procesando = false;
                    App.Instance.HidePopup();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Clearing the flag here keeps a failed load from blocking every later reload.
                _procesando = false;
                App.Instance.HidePopup();
            }
        }
        /// <summary>
        /// Passes whatever LastTappedItem holds when the command runs, which the list's binding is
        /// expected to have set, including null.
        /// </summary>
        private async void OnItemTapped()
        {
            NavigationParameters parametros = new NavigationParameters{
                { "Bill", LastTappedItem }
            };
            await _navigationService.NavigateAsync("DetailBillsPage", parametros);
        }

        public override void OnNavigatedTo(INavigationParameters parameters){
            base.OnNavigatedTo(parameters);            
            // Without a TitleMenu parameter, the previous Title is kept.
            if(parameters["TitleMenu"] != null)
            {   
                Title = (string)parameters["TitleMenu"];
            }
            Reload(string.Empty);
        }       
    } 
}
