/*
 * Backs a screen that records a short audio clip for a mission activity, plays it back, and
 * uploads it with a description and the device location. Navigation supplies the MissionActivity
 * that the upload needs. The record, play and continue commands all act on one
 * AudioRecorderService, whose FilePath links recording to playback and upload. One Cronometro
 * drives the elapsed-time text during both recording and playback: its Ticked handler is attached
 * on start and detached when recording stops or playback ends. Validation problems and upload
 * results are reported through the generic message popup, and some upload outcomes close by
 * publishing a reload event and navigating back.
 */
using Acr.UserDialogs;
using MediaManager.Playback;
using Plugin.AudioRecorder;
using Plugin.DeviceInfo;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Settings.Abstractions;
using NorleTro.DataAccess;
using NorleTro.Events;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Views;
using NorleTro.Views.PopUp;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;
using ZXing.Net.Mobile.Forms;
using Rg.Plugins.Popup.Services;

namespace NorleTro.ViewModels
{
    public class RecordAudioViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Static reference that each construction overwrites with the newest instance.
        /// </summary>
        public static RecordAudioViewModel Instance;
        MissionActivity _currentMission;
        /// <summary>
        /// Filled from the "MissionActivity" navigation parameter. UploAdAudio reads its
        /// IdActividad and IdMision, so it must be set before an upload runs.
        /// </summary>
        public MissionActivity CurrentMission
        {
            get => _currentMission;
            set => SetProperty(ref _currentMission, value);
        }

        int _heightList;
        public int HeightList
        {
            get => _heightList;
            set => SetProperty(ref _heightList, value);
        }

        public DelegateCommand GotoRecordCommand { get; set; }
        public DelegateCommand GotoPlayCommand { get; set; }

        public DelegateCommand OnContinueToUploadCommand { get; set; }

        /// <summary>
        /// Navigates back without touching the recorder or player state.
        /// </summary>
        private async void OnSelectActionCancel()
        {
           await _navigationService.GoBackAsync();
        }
        public DelegateCommand OnSelectActionCancelCommand { get; set; }

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private IEventAggregator _ea;
        /// <summary>
        /// Single recorder shared by record, play and upload. Play and upload treat a null FilePath
        /// as no recording made yet.
        /// </summary>
        private AudioRecorderService recorder;
        private AudioPlayer player;
        private bool _cargando;

        public RecordAudioViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            App.Instance.ShowPopupLoading();
            Instance = this;
            this._navigationService = navigationService;
            this._dialogService = dialogService;
            this._ea = ea;
            this._PopUpService = PopUpService;

            IconoGrabacion = "\uE998";
            IconoReproduccion = "\uE99B";
            ColorGrabacion = (Color)Application.Current.Resources["PrimaryColor"];
            GotoRecordCommand = new DelegateCommand(RecordAudio);
            GotoPlayCommand = new DelegateCommand(PlayAudioC);
            OnContinueToUploadCommand = new DelegateCommand(UploAdAudio);
            OnSelectActionCancelCommand = new DelegateCommand(OnSelectActionCancel);
            // Recording stops itself after 30 seconds. The 2-second silence timeout has no effect,
            // because RecordAudion turns StopRecordingOnSilence off before each start.
            recorder = new AudioRecorderService
            {
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(30),
                AudioSilenceTimeout = TimeSpan.FromSeconds(2)
            };
            player = new AudioPlayer();
            _cargando = false;
            App.Instance.HidePopup();
            SearchCommand = new DelegateCommand(SearchProduct);

            _countdown = new Cronometro();

            // Started without awaiting, so the constructor returns before the permission check or
            // request finishes.
            checkPermission();
        }

        /// <summary>
        /// Checks microphone permission and, if it is not granted, asks for it. Any exception from
        /// the permission plugin is caught here and goes no further.
        /// </summary>
        private async void checkPermission()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync<MicrophonePermission>();
                if (status != PermissionStatus.Granted)
                {
                    // When the platform says a rationale should be shown, the explanatory popup
                    // opens. The request below follows immediately, without waiting for that popup
                    // to close.
                    if (await Plugin.Permissions.CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Microphone))
                    {
                        DialogParameters parametrosMensaje = new DialogParameters();
                        parametrosMensaje.Add("Message", "Necesitamos los permisos para grabar el audio");
                        parametrosMensaje.Add("Button", "Aceptar");
                        parametrosMensaje.Add("SVGImage", "SVGError.svg");

                        this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallback);
                    }
                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<Plugin.Permissions.MicrophonePermission>();
                    status = results;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Last captured position sent with the upload. All three are set to 0 when the location
        /// lookup fails or times out.
        /// </summary>
        public double Latitude { get => _latitude; set => SetProperty(ref _latitude, value); }
        public double Altitude { get => _altitude; set => SetProperty(ref _altitude, value); }
        public double Longitude { get => _longitude; set => SetProperty(ref _longitude, value); }

        public DelegateCommand SearchCommand { get; set; }

        /// <summary>
        /// Plays the recording through the same PlayAudio path that GotoPlayCommand reaches via
        /// PlayAudioC.
        /// </summary>
        private async void SearchProduct()
        {
            PlayAudio();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Takes the mission passed by the previous page. If the parameter is absent,
        /// CurrentMission keeps its old value. Exceptions are only written to the console.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (parameters["MissionActivity"] != null)
                {
                    CurrentMission = (MissionActivity)parameters["MissionActivity"];
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        string _recordAudio;
        string _playAudio;
        string _IconoGrabacion;
        string _IconoReproduccion;
        string _Description;
        /// <summary>
        /// Shown as mm:ss and reset to 00:00 whenever recording or playback ends.
        /// </summary>
        string _TiempoGrabacion = "00:00";
        /// <summary>
        /// True until a recording finishes, then set to false at the same moment CanPlayAudio
        /// becomes true.
        /// </summary>
        bool _OnlyRecordAudio = true;

        Color _ColorGrabacion;

        public string Description
        {
            get => _Description;
            set
            {
                SetProperty(ref _Description, value);
            }
        }

        public string RecordAudioText
        {
            get => _recordAudio;
            set
            {
                SetProperty(ref _recordAudio, value);
            }
        }

        public string IconoReproduccion
        {
            get => _IconoReproduccion;
            set
            {
                SetProperty(ref _IconoReproduccion, value);
            }
        }

        public Color ColorGrabacion
        {
            get => _ColorGrabacion;
            set
            {
                SetProperty(ref _ColorGrabacion, value);
            }
        }

        public string IconoGrabacion
        {
            get => _IconoGrabacion;
            set
            {
                SetProperty(ref _IconoGrabacion, value);
            }
        }

        /// <summary>
        /// Reads and writes the same backing field as RecordAudioText, so setting either one
        /// changes both.
        /// </summary>
        public string PlayAudioText
        {
            get => _recordAudio;
            set
            {
                SetProperty(ref _recordAudio, value);
            }
        }

        private readonly IDialogService _PopUpService;

        public string TiempoGrabacion { get => _TiempoGrabacion; set => SetProperty(ref _TiempoGrabacion, value); }
        private Cronometro _countdown;
        private  double _altitude;
        private  double _latitude;
        private  double _longitude;

        public bool OnlyRecordAudio { get => _OnlyRecordAudio; set => SetProperty(ref _OnlyRecordAudio, value); }
        public bool CanPlayAudio { get => _CanPlayAudio; set => SetProperty(ref _CanPlayAudio, value); }
        private bool _CanPlayAudio;

        /// <summary>
        /// Formats the timer's RemainTime as two-digit minutes and seconds. For example, 1 minute 7
        /// seconds gives 01:07. Only the Minutes and Seconds components are read.
        /// </summary>
        private void OnCountdownTicked()
        {
            int minutes = _countdown.RemainTime.Minutes;
            int seconds = _countdown.RemainTime.Seconds;

            TiempoGrabacion = $"{minutes.ToString("D2")}:{seconds.ToString("D2")}";
        }

        /// <summary>
        /// Toggles recording. When idle it starts a recording and stays pending until the recording
        /// ends. When already recording it stops it. Both branches finish by enabling playback and
        /// resetting the time text.
        /// </summary>
        private async Task RecordAudion()
        {
            try
            {
                if (!recorder.IsRecording)
                {
                    recorder.StopRecordingOnSilence = false;
                    // StartRecording returns once recording has begun. The inner task it yields
                    // completes only when recording stops, either at the 30-second limit or
                    // through StopRecording.
                    Task<string> recordTask = await recorder.StartRecording();
                    RecordAudioText = "\uE991";
                    IconoGrabacion = "\uE991";
                    _countdown.EndDate = DateTime.Now;
                    _countdown.Start(1);
                    // Attached after Start so the text updates while recording. It is detached
                    // again once the inner task completes.
                    _countdown.Ticked += OnCountdownTicked;
                    // This await keeps the call pending for the whole recording. A second tap
                    // enters the else branch, and its StopRecording lets this await finish and run
                    // the reset lines below.
                    await recordTask;
                    IconoGrabacion = "\uE998";
                    CanPlayAudio = true;
                    OnlyRecordAudio = false;
                    _countdown.Ticked -= OnCountdownTicked;
                    TiempoGrabacion = "00:00";
                }
                else
                {
                    // Stopping also completes the recordTask awaited by the earlier call, so both
                    // calls run their reset steps.
                    await recorder.StopRecording();
                    RecordAudioText = "\uE998";
                    CanPlayAudio = true;
                    OnlyRecordAudio = false;
                    _countdown.Ticked -= OnCountdownTicked;
                    TiempoGrabacion = "00:00";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void PlayAudioC()
        {
            PlayAudio();
        }

        private async void RecordAudio()
        {
            await RecordAudion();
        }

        /// <summary>
        /// Plays the last recording from its file path and starts the timer display. If nothing has
        /// been recorded, it shows a message asking for a recording instead.
        /// </summary>
        private async void PlayAudio()
        {
            try
            {
                var filePath = recorder.FilePath;
                if (filePath != null)
                {
                    var audioFile = recorder.GetAudioFileStream();


                    // A handler is attached on each play. Player_FinishedPlaying restores the icon
                    // and timer when playback ends.
                    player.FinishedPlaying += Player_FinishedPlaying;
                    player.Play(filePath);
                    RecordAudioText = "\uE998";
                    IconoReproduccion = "\uE991";
                    _countdown.EndDate = DateTime.Now;
                    _countdown.Start(1);
                    _countdown.Ticked += OnCountdownTicked;
                }
                else
                {
                    DialogParameters parametrosMensaje = new DialogParameters();
                    parametrosMensaje.Add("Message", "Debes grabar el audio");
                    parametrosMensaje.Add("Button", "Aceptar");
                    parametrosMensaje.Add("SVGImage", "SVGError.svg");

                    this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallback);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Undoes what PlayAudio set up: restores the play icon, stops timer updates and resets the
        /// time text.
        /// </summary>
        private void Player_FinishedPlaying(object sender, EventArgs e)
        {
            IconoReproduccion = "\uE99B";
            _countdown.Ticked -= OnCountdownTicked;
            TiempoGrabacion = "00:00";
        }
        /// <summary>
        /// Validates the description, finishes any running recording, reads the audio file into
        /// memory, takes the location and posts everything as a V2Recursos. The loading popup is
        /// shown before this work and hidden in each result branch below.
        /// </summary>
        public async void UploAdAudio()
        {
            // Whitespace-only text counts as missing, so nothing is uploaded and no loading popup
            // is shown.
            if (string.IsNullOrEmpty(Description) || string.IsNullOrWhiteSpace(Description))
            {
                DialogParameters parametrosMensaje = new DialogParameters();
                parametrosMensaje.Add("Message", "La descripción es obligatoria");
                parametrosMensaje.Add("Button", "Aceptar");
                parametrosMensaje.Add("SVGImage", "SVGError.svg");

                this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallback);
            }
            else
            {
                App.Instance.ShowPopupLoading();

                // A recording still in progress is stopped first so the file is complete.
                // RecordAudion takes its else branch here.
                if (recorder.IsRecording)
                {
                    await RecordAudion();
                }


                var resultado = recorder.FilePath;

                if (resultado != null)
                {
                    var audioFile = recorder.GetAudioFileStream();

                    // The whole audio stream is copied into memory so it can be sent as a byte
                    // array together with the file path.
                    MemoryStream ms = new MemoryStream();
                    audioFile.CopyTo(ms);
                    byte[] imageArray = ms.ToArray();

                    V2Recursos v2Recursos;
                    try
                    {
                        // Waits up to 10 seconds for a position. Any failure, including a timeout,
                        // sets altitude, latitude and longitude to 0, and the upload continues.
                        var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));

                        Altitude = position.Altitude;
                        Latitude = position.Latitude;
                        Longitude = position.Longitude;
                    }
                    catch
                    {
                        Altitude = 0;
                        Latitude = 0;
                        Longitude = 0;
                    }

                    // Fixed codes 13 and 15 and the .wav extensions are sent as they stand.
                    // Activity and mission ids come from CurrentMission, and account and person
                    // ids come from Settings.
                    v2Recursos = new V2Recursos
                    {
                        IDActividad = CurrentMission.IdActividad,
                        IDCuenta = Settings.IdCuenta,
                        IDTipoRecurso = 13,
                        Descripcion = Description,
                        IDConcepto = 15,
                        IDMision = CurrentMission.IdMision,
                        IDPrograma = Constants.IdProgram,
                        ExtensionArchivo = ".wav",
                        ExtensionData = ".wav",
                        Altitud = Altitude,
                        IDIdioma = 0,
                        IDCodigo = Settings.IdPersonaAutenticada,
                        CantidadProrrateo = 0,
                        Latitud = Latitude,
                        Longitud = Longitude
                    };
                    try
                    {
                        ResponseV2Recursos response = await DataAccess.DataAccess.PostUploadRecursoV2(v2Recursos, imageArray, resultado);

                        App.Instance.HidePopup();
                        // A null Error and a nonzero Error.IDCodigo both show App.AppErrorMessage
                        // and go back with a reload when closed. Only an Error whose IDCodigo is 0
                        // shows the success popup.
                        if (response.Error == null)
                        {
                            DialogParameters parametrosMensaje = new DialogParameters();
                            parametrosMensaje.Add("Message", App.AppErrorMessage);
                            parametrosMensaje.Add("Button", "Aceptar");
                            parametrosMensaje.Add("SVGImage", "SVGError.svg");
                            this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallbackNavigationBackReload);
                        }
                        else
                        {
                            if (response.Error.IDCodigo != 0)
                            {
                                DialogParameters parametrosMensaje = new DialogParameters();
                                parametrosMensaje.Add("Message", App.AppErrorMessage);
                                parametrosMensaje.Add("Button", "Aceptar");
                                parametrosMensaje.Add("SVGImage", "SVGError.svg");
                                this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallbackNavigationBackReload);
                            }
                            else
                            {
                                // The success popup cannot be dismissed by tapping its background.
                                // This branch does not navigate back.
                                await PopupNavigation.PushAsync(new PopUp_Successful(1) { CloseWhenBackgroundIsClicked = false }, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from the upload call shows its own message and leaves the
                        // user on this screen with the recording still available.
                        App.Instance.HidePopup();
                        DialogParameters parametrosMensaje = new DialogParameters();
                        parametrosMensaje.Add("Message", ex.Message);
                        parametrosMensaje.Add("Button", "Aceptar");
                        parametrosMensaje.Add("SVGImage", "SVGError.svg");

                        this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallback);

                    }
                }
                else
                {
                    // No recording exists, so the loading popup is hidden and the user is told to
                    // record first.
                    App.Instance.HidePopup();
                    DialogParameters parametrosMensaje = new DialogParameters();
                    parametrosMensaje.Add("Message", "Debes grabar el audio");
                    parametrosMensaje.Add("Button", "Aceptar");
                    parametrosMensaje.Add("SVGImage", "SVGError.svg");

                    this._PopUpService.ShowDialog("PopUp_MensajeGenerico", parametrosMensaje, CloseDialogCallback);

                }
            }
        }

        /// <summary>
        /// Used where closing the popup needs no follow-up action.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Tells subscribers of UpdateEvent to reload, then returns to the previous page with
        /// Reload set to true.
        /// </summary>
        private async void CloseDialogCallbackNavigationBackReload(IDialogResult dialogResult)
        {
            _ea.GetEvent<UpdateEvent>().Publish("reload");
            NavigationParameters parameters = new NavigationParameters
            {
                { "Reload", true }
            };
            await _navigationService.GoBackAsync(parameters);
        }

        /// <summary>
        /// Performs the same reload event and back navigation as
        /// CloseDialogCallbackNavigationBackReload, but can be called without a dialog result.
        /// </summary>
        public async void GoBack()
        {
            _ea.GetEvent<UpdateEvent>().Publish("reload");
            NavigationParameters parameters = new NavigationParameters
            {
                { "Reload", true }
            };
            await _navigationService.GoBackAsync(parameters);
        }
    }
}
