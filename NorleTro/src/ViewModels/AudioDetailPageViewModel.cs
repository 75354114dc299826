/*
 * Shows one audio resource passed in through navigation, plays or stops it with CrossMediaManager,
 * and can delete it. PlayAudio toggles playback, and Current_StateChanged keeps the play/stop icon
 * and the loading overlay in line with the player state. OnDeletePhoto asks for confirmation and
 * calls DataAccess.DeletePhoto. Whether the deletion succeeds or fails, closing the result popup
 * publishes UpdateEvent and navigates back with Reload set.
 */
using System;


using Xamarin.Forms;
using Prism.Mvvm;
using Prism.Navigation;

using Prism.Commands;
using Prism.Events;
using NorleTro.Models;
using NorleTro.Helpers;
using NorleTro.DataAccess;
using Xamarin.Essentials;
using NorleTro.Views;

using Plugin.AudioRecorder;
using Prism.AppModel;
using Prism.Services;
using NorleTro.Events;
using NorleTro.Controls;
using Rg.Plugins.Popup.Services;
using Prism.Services.Dialogs;
using Microsoft.AppCenter.Crashes;
using MediaManager;
using MediaManager.Player;
using MediaManager.Playback;

namespace NorleTro.ViewModels
{
    public class AudioDetailPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IEventAggregator _ea;
        private readonly IDialogService _PopUpService;
        private readonly INavigationService _navigationService;

        private string _playAudio;
        private string _recordAudio;
        private string _IconoGrabacion;
        private string _IconoReproduccion;
        private string _Description;

        private AudioPlayer player;
        public AudioDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            // Starts with the idle glyph; PlayAudio and the state handler swap between this glyph
            // and the playing glyph.
            IconoReproduccion = "\ue99b";
            _navigationService = navigationService;
            _dialogService = dialogService;
            _ea = ea;
            _PopUpService = PopUpService;
            player = new AudioPlayer();
            OnDeletePhotoCommand = new DelegateCommand(OnDeletePhoto);
            PlayAudioCommand = new DelegateCommand(PlayAudio);
        }

        public String IconoReproduccion
        {
            get { return _IconoReproduccion; }
            set
            {
                SetProperty(ref _IconoReproduccion, value);
            }
        }

        /// <summary>
        /// Toggles playback of SelectedItem.URLImagen. When something is playing it stops and
        /// returns; otherwise it sets the playing icon, shows the loading overlay and starts
        /// playback. The overlay is hidden by Current_StateChanged on Playing or Stopped, or here
        /// when an exception occurs, which is logged to App Center Crashes.
        /// </summary>
        public async void PlayAudio()
        {
            try
            {
                CrossMediaManager.Current.Init();

                // A tap while playing stops playback and returns without playing again.
                if (CrossMediaManager.Current.IsPlaying())
                {
                    await CrossMediaManager.Current.Stop();
                    IconoReproduccion = "\ue99b";
                    return;
                }else
                    IconoReproduccion = "\ue991";

                App.Instance.ShowPopupLoading(false);
                await CrossMediaManager.Current.Play(SelectedItem.URLImagen);

                // Each call that reaches this line adds the handler to the shared player again.
                CrossMediaManager.Current.StateChanged += Current_StateChanged;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Only Playing, Loading and Stopped are handled; any other state leaves the icon and the
        /// overlay as they are.
        /// </summary>
        private void Current_StateChanged(object sender, MediaManager.Playback.StateChangedEventArgs e)
        {
            switch (e.State)
            {
                case MediaPlayerState.Playing:
                    App.Instance.HidePopup();
                    IconoReproduccion = "\ue991";
                    break;
                case MediaPlayerState.Loading:
                    IconoReproduccion = "\ue991";
                    break;
                case MediaPlayerState.Stopped:
                    App.Instance.HidePopup();
                    IconoReproduccion = "\ue99b";
                    break;
            }
        }

        public DelegateCommand PlayAudioCommand { get; set; }

        public DelegateCommand OnDeletePhotoCommand { get; set; }

        private async void OnDeletePhoto()
        {
            // The "Si" button returns true; "No" leaves without making any request.
            if (await _dialogService.DisplayAlertAsync(string.Empty, "¿Está seguro que desea eliminar este audio?", "Si", "No"))
            {
                App.Instance.ShowPopupLoading(false);
                try
                {
                    RespuestaWS resultado = await DataAccess.DataAccess.DeletePhoto(SelectedItem.IDImagen);

                    App.Instance.HidePopup();
                    

                    // The server message is shown with the error image whatever its content, and
                    // closing it always navigates back.
                    DialogParameters Param = new DialogParameters();
                    Param.Add("Message", resultado.Mensaje);
                    Param.Add("Button", "Aceptar");
                    Param.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallbackNavigationBackAsync);
                }
                catch (Exception ex)
                {
                    DialogParameters Param = new DialogParameters();
                    Param.Add("Message", "No se pudo eliminar la imagen");
                    Param.Add("Button", "Aceptar");
                    Param.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", Param, CloseDialogCallbackNavigationBackAsync);
                    // Logged after the popup is shown, and the overlay is hidden last. The same
                    // close callback navigates back even though nothing was deleted.
                    Crashes.TrackError(ex);
                    App.Instance.HidePopup();
                }
            }

        }

        /// <summary>
        /// Publishes "reload" on UpdateEvent so subscribers can refresh, then goes back with Reload
        /// set to true in the navigation parameters.
        /// </summary>
        private async void CloseDialogCallbackNavigationBackAsync(IDialogResult dialogResult)
        {
            NavigationParameters Parametros = new NavigationParameters();
            Parametros.Add("Reload", true);

            _ea.GetEvent<UpdateEvent>().Publish("reload");

            await _navigationService.GoBackAsync(Parametros);
        }


        private ActivityResource _selectedItem;
        public ActivityResource SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                SetProperty(ref _selectedItem, value);
            }
        }

        private bool _deletePhoto;
        public bool DeletePhoto
        {
            get { return _deletePhoto; }
            set
            {
                SetProperty(ref _deletePhoto, value);
            }
        }

        private string _Descripcion;
        public string Descripcion
        {
            get { return _Descripcion; }
            set
            {
                SetProperty(ref _Descripcion, value);
            }
        }

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                SetProperty(ref _filePath, value);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The item comes from the "SelectedPhoto" parameter. A null item leaves DeletePhoto,
            // FilePath and Descripcion unchanged, so deletion stays disabled.
            SelectedItem = (ActivityResource)parameters["SelectedPhoto"];

            #region Validación de la propiedad enabled del botón eliminar según estado de la imagen
            if (SelectedItem != null)
            {
                // Deletion is allowed unless the item's IdEstadoCalificacion equals 12.
                DeletePhoto = !(SelectedItem.IdEstadoCalificacion == 12);

                FilePath = SelectedItem.URLImagen;
                Descripcion = SelectedItem.Descripcion; 
            }
            #endregion
        }
    }
}
