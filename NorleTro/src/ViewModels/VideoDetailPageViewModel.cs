/*
 * Shows one selected video and lets the member delete it. OnNavigatedTo takes the item from the
 * "SelectedPhoto" parameter and fills FilePath, Descripcion and the DeletePhoto flag from it. The
 * delete command asks for confirmation, calls the delete service with the item's IDImagen and
 * shows the outcome in the generic popup. Whether the call succeeds or fails, closing that popup
 * runs CloseDialogCallbackNavigateBackReload, which raises UpdateEvent and goes back with
 * "Reload". The delete command therefore needs SelectedItem to be set first.
 */
using System;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Events;
using NorleTro.Helpers;
using NorleTro.Models;
using Plugin.AudioRecorder;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using System.Net.Http;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using NorleTro.Views;
using Xamarin.Essentials;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Shows one submitted video and lets the member delete it while it is not yet approved.
    /// </summary>
    public class VideoDetailPageViewModel : ViewModelBase
    {
        readonly IPageDialogService _dialogService;
        readonly IEventAggregator _ea;
        readonly INavigationService _navigationService;
        private IDialogService _PopUpService;
        ActivityResource _selectedItem;
        /// <summary>
        /// Set only in OnNavigatedTo and read by OnDeletePhoto for its IDImagen. It is the state
        /// that both steps share.
        /// </summary>
        public ActivityResource SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        /// <summary>
        /// Stays false until OnNavigatedTo receives a non-null item.
        /// </summary>
        bool _deletePhoto;

        public bool DeletePhoto
        {
            get => _deletePhoto;
            set => SetProperty(ref _deletePhoto, value);
        }

        string _Descripcion;
        public string Descripcion
        {
            get => _Descripcion;
            set => SetProperty(ref _Descripcion, value);
        }


        /// <summary>
        /// Copied from SelectedItem.URLImagen in OnNavigatedTo.
        /// </summary>
        string _filePath;
        public string FilePath
        {
            get => _filePath;
            set => SetProperty(ref _filePath, value);

        }

        public DelegateCommand PlayAudioCommand { get; set; }
        public DelegateCommand OnDeletePhotoCommand { get; set; }
        /// <summary>
        /// The event aggregator is kept so that the close callback can publish UpdateEvent.
        /// </summary>
        public VideoDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _ea = ea;
            _PopUpService = PopUpService;
            OnDeletePhotoCommand = new DelegateCommand(OnDeletePhoto);
        }



        /// <summary>
        /// Answering "No" leaves everything unchanged. If SelectedItem is null, reading IDImagen
        /// throws inside the try, so the user sees the fixed failure message and still goes back.
        /// </summary>
        async void OnDeletePhoto()
        {
            var action = await _dialogService.DisplayAlertAsync(string.Empty, "¿Está seguro que desea eliminar este video?", "Si", "No");

            if (action)
            {
                // Shown before the try, so the success path and the catch path each hide it again.
                App.Instance.ShowPopupLoading(false);
                try
                {
                    RespuestaWS _responseWS = await DataAccess.DataAccess.DeletePhoto(SelectedItem.IDImagen);

                    App.Instance.HidePopup();
                    DialogParameters popUp_Mensaje = new DialogParameters();
                    popUp_Mensaje.Add("Message", _responseWS.Mensaje);
                    popUp_Mensaje.Add("Button", "Aceptar");
                    popUp_Mensaje.Add("SVGImage", "SVGError.svg");
                    // The server message is shown with the error image even on success; closing
                    // the dialog always navigates back with a reload.
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", popUp_Mensaje, CloseDialogCallbackNavigateBackReload);

                }
                catch (Exception ex)
                {
                    App.Instance.HidePopup();
                    DialogParameters popUp_Mensaje = new DialogParameters();
                    // The exception text is not shown here. The user sees this fixed message and
                    // still returns to the previous page with a reload.
                    popUp_Mensaje.Add("Message", "No se pudo eliminar el video");
                    popUp_Mensaje.Add("Button", "Aceptar");
                    popUp_Mensaje.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", popUp_Mensaje, CloseDialogCallbackNavigateBackReload);
                }
            }

        }

        /// <summary>
        /// Notifies listeners through UpdateEvent and also passes "Reload" to the previous page, so
        /// both styles of refresh are covered.
        /// </summary>
        async void CloseDialogCallbackNavigateBackReload(IDialogResult dialogResult)
        {
            NavigationParameters nav = new NavigationParameters
                        {
                            { "Reload", true }
                        };
            // Published before GoBackAsync starts, so subscribers get the "reload" payload before
            // the back navigation begins.
            _ea.GetEvent<UpdateEvent>().Publish("reload");
            await _navigationService.GoBackAsync(nav);
        }

        public override async void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
        /// <summary>
        /// The cast throws if "SelectedPhoto" holds an object that is not an ActivityResource.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing "SelectedPhoto" leaves SelectedItem null and the fields unchanged.
            SelectedItem = (ActivityResource)parameters["SelectedPhoto"];

            if (SelectedItem != null)
            {
                // Deletion is offered for every state except approved.
                DeletePhoto = SelectedItem.IdEstadoCalificacion != (int)Constants.UserState.Aprovado ? true : false;
                FilePath = SelectedItem.URLImagen;
                Descripcion = SelectedItem.Descripcion;
            }
        }


    }
}
