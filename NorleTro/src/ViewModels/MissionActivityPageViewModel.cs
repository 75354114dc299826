/*
 * Drives a page for one mission activity: it receives the activity through navigation, loads that
 * activity's uploaded resources from DataAccess into Gallery, and sets the visibility flags that
 * decide which capture, gallery and list controls the view shows. OnNavigatedTo picks the layout
 * from the activity's IdTipoMision, and TieneGaleria then resets the list flags from the gallery
 * count. The gallery, photo, capture and record commands check permissions or the upload limit
 * before opening other pages, and they share the _cargando flag so a second tap during an awaited
 * step is ignored. OnNavigatingTo refreshes App.MissionsList and re-selects the current mission
 * and activity when the page already holds one.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using NorleTro.Models;
using NorleTro.Views;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using NorleTro.Models.Custom;
using Xamarin.Forms;
using Xamarin.Essentials;
using NorleTro.DataAccess;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace NorleTro.ViewModels
{
    public class MissionActivityPageViewModel : BindableBase, INavigationAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Busy guard shared by RecordAudio, GotoGallery, MisFotos and GotoTake: each runs only
        /// while it is false, sets it for its own work and clears it at the end; OnNavigatedTo also
        /// resets it to false on each arrival.
        /// </summary>
        private bool _cargando = false;
        private MissionActivity _currentMissionActivity;
        private string _dateText;
        private string _recordAudio;
        private List<ActivityResource> _gallery;
        private List<ParametersConcepts> _photoGaleryParametersConcepts;
        private readonly IDialogService _PopUpService;
        /// <summary>
        /// Set by the view to the tapped gallery item. OnItemTapped reads it, so it must be
        /// assigned before ItemTappedCommand executes.
        /// </summary>
        private ActivityResource _lastTappedItem;
        /// <summary>
        /// Height for the photo grid, computed in OnNavigatedTo from the number of gallery items.
        /// </summary>
        private double _HPhotos;
        private bool _VisibleGaleria;
        private bool _VisibleMicrofono;
        private bool _VisibleImagenes;
        private bool _VisibleVideos;
        private bool _VisibleAudios;
        private bool _VisibleCamara;
        private bool _NotFiles;
        public string Title
        {
            get;
            set;
        } = "Actividad";

        public DelegateCommand ItemTappedCommand { get; set; }
        /// <summary>
        /// Holds the action chosen by GotoTake: "Photo", "Video" or an empty string.
        /// </summary>
        public string ActionActivity { get; set; }
        /// <summary>
        /// Prism injects the three services, and all six commands are created here, so bindings see
        /// non-null commands from the start.
        /// </summary>
        public MissionActivityPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            GotoGalleryCommand = new DelegateCommand(GotoGallery);
            GotoTakeCommand = new DelegateCommand(GotoTake);
            MisFotosCommand = new DelegateCommand(MisFotos);
            GotoRecordCommand = new DelegateCommand(RecordAudio);
            GotoPlayCommand = new DelegateCommand(PlayAudioC);
            RecordAudioText = "\uE998";
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
        }
        /// <summary>
        /// Opens AudioDetailPage for the given resource, passing it under the same "SelectedPhoto"
        /// key that OnItemTapped uses for photos and videos.
        /// </summary>
        public async void OnItemTappedAudioList(ActivityResource Resource)
        {
            
            var navigationParameters = new NavigationParameters
            {
                { "SelectedPhoto", Resource }
            };


            await _navigationService.NavigateAsync(nameof(AudioDetailPage), navigationParameters);
        }

        public ActivityResource LastTappedItem
        {
            get { return _lastTappedItem; }
            set { SetProperty(ref _lastTappedItem, value); }
        }
        /// <summary>
        /// Chooses the detail page from IdTipoMision: type 5 goes to VideoDetailPage with only the
        /// tapped item, and any other type goes to PhotoDetailPage with the type added as
        /// "TipoFoto". CurrentMissionActivity must already be set, which OnNavigatedTo does.
        /// </summary>
        async void OnItemTapped()
        {
            var navigationParameters = new NavigationParameters
            {
                { "SelectedPhoto", LastTappedItem }
            };
            if (CurrentMissionActivity.IdTipoMision == 5)
            {
                await _navigationService.NavigateAsync(nameof(VideoDetailPage), navigationParameters);
            }
            else
            {
                navigationParameters.Add("TipoFoto", CurrentMissionActivity.IdTipoMision);
                await _navigationService.NavigateAsync(nameof(PhotoDetailPage), navigationParameters);
                
            }
            
        }
        /// <summary>
        /// Each of these five wrappers forwards its own fixed code to SubirRecurso.
        /// </summary>
        public void SubirRecursoVideoComand()
        {
            SubirRecurso(3);
        }

        public void SubirRecursoVideoGalleryComand()
        {
            SubirRecurso(2);
        }
        public void SubirRecursoPhotoComand()
        {
            SubirRecurso(1);
        }

        public void SubirRecursoPhotoGalleryComand()
        {
            SubirRecurso(0);
        }

        public void SubirRecursoAudioComand()
        {
            SubirRecurso(4);

        }

        public void SubirRecurso(int TipoRecurso)
        {
        }
        public string DateText
        {
            get { return _dateText; }
            set { SetProperty(ref _dateText, value); }
        }
        public string RecordAudioText 
        {
            get { return _recordAudio; }
            set { SetProperty(ref _recordAudio, value); }
        }
        public MissionActivity CurrentMissionActivity
        {
            get { return _currentMissionActivity; }
            set { SetProperty(ref _currentMissionActivity, value); }
        }
        public List<ParametersConcepts> PhotoGaleryParametersConcepts
        {
            get { return _photoGaleryParametersConcepts; }
            set { SetProperty(ref _photoGaleryParametersConcepts, value); }
        }
        public List<ActivityResource> Gallery
        {
            get { return _gallery; }
            set { SetProperty(ref _gallery, value); }
        }
        public double HPhotos
        {
            get { return _HPhotos; }
            set { SetProperty(ref _HPhotos, value); }
        }
        public DelegateCommand GotoGalleryCommand { get; set; }
        public DelegateCommand GotoTakeCommand { get; set; }
        public DelegateCommand MisFotosCommand { get; set; }
        public DelegateCommand GotoRecordCommand { get; set; }
        public DelegateCommand GotoPlayCommand { get; set; }
        #region Galeria Visible
        public bool VisibleGaleria
        {
            get { return _VisibleGaleria; }
            set { SetProperty(ref _VisibleGaleria, value); }
        }
        public bool VisibleMicrofono
        {
            get { return _VisibleMicrofono; }
            set { SetProperty(ref _VisibleMicrofono, value); }
        }
        public bool VisibleImagenes
        {
            get { return _VisibleImagenes; }
            set { SetProperty(ref _VisibleImagenes, value); }
        }
        public bool VisibleVideos
        {
            get { return _VisibleVideos; }
            set { SetProperty(ref _VisibleVideos, value); }
        }
        public bool VisibleAudios
        {
            get { return _VisibleAudios; }
            set { SetProperty(ref _VisibleAudios, value); }
        }
        public bool VisibleCamara
        {
            get { return _VisibleCamara; }
            set { SetProperty(ref _VisibleCamara, value); }
        }
        #endregion
        /// <summary>
        /// There are two entry paths. A "MissionActivity" parameter replaces the current activity
        /// and loads its resources. A true "Reload" parameter keeps the current activity, reloads
        /// App.MissionsList and reloads the resources. With neither parameter nothing changes. Any
        /// exception on either path closes the loading popup and shows the generic error popup with
        /// the exception message.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                _cargando = false;
                if (parameters["MissionActivity"] != null)
                {
                    CurrentMissionActivity = (MissionActivity)parameters["MissionActivity"];

                    // The "<br>" markers in the activity text become newlines for display, and a
                    // null or empty value becomes an empty string, so the binding never receives
                    // null.
                    CurrentMissionActivity.CuentaActividadCausalCalificacion = !string.IsNullOrEmpty(CurrentMissionActivity.CuentaActividadCausalCalificacion) ? CurrentMissionActivity.CuentaActividadCausalCalificacion.Replace("<br>", "\n") : "";
                    
                    DateText = "Actividad Desde: " + CurrentMissionActivity.FechaInicioActividad + " Hasta " + CurrentMissionActivity.FechaFinActividad;

                    // The cast maps the numeric type onto TipoMisionActividad. The audio and video
                    // types get fixed flags; every other type shows the camera and images and
                    // takes the gallery button's visibility from a parameter lookup.
                    switch (((TipoMisionActividad)CurrentMissionActivity.IdTipoMision))
                    {
                        case TipoMisionActividad.TomaAudio:
                            VisibleCamara = false;
                            VisibleGaleria = false;
                            VisibleMicrofono = true;
                            VisibleAudios = true;
                            VisibleImagenes = false;
                            VisibleVideos = false;
                            break;
                        case TipoMisionActividad.TomaVideo:
                            VisibleCamara = true;
                            VisibleGaleria = false;
                            VisibleMicrofono = false;
                            VisibleImagenes = false;
                            VisibleAudios = false;
                            VisibleVideos = true;
                            break;
                        default:
                            VisibleCamara = true;
                            VisibleMicrofono = false;
                            //  ParametrosConceptosLeer - Posicion 5 (IDParametroConcepto)
                            //Primero validamos si inhabilitamos el botom o no dependiendo los parametros
                            //En caso de null mostrar el boton 
                            PhotoGaleryParametersConcepts = await DataAccess.DataAccess.ParametrosConceptos(App.CurrentProgram.IDEmpresaPromotoraPpal, 163, 5);
                            if (PhotoGaleryParametersConcepts != null)
                            {
                               
                                // Only the first returned entry is read. Boolean.Parse accepts
                                // "True" or "False" in any letter case and throws on anything
                                // else, which lands in the catch below and shows the error popup.
                                VisibleGaleria = Boolean.Parse(PhotoGaleryParametersConcepts[0].ValorParametro);
                            }
                            else
                            {
                                VisibleGaleria = true;
                            }
                            VisibleImagenes = true;
                            VisibleAudios = false;
                            VisibleVideos = false;
                            break;
                    }
                    // The gallery starts as an empty list, so the view has a non-null source while
                    // the request is pending.
                    Gallery = new List<ActivityResource>();

                    App.Instance.ShowPopupLoading(false);
                    // This request passes IDTipoRecurso 1, while the Reload path passes -1 for it;
                    // the other row, resource and medium filters are -1 in both paths.
                    var ListRec = await DataAccess.DataAccess.ActividadesRecursosLeer(new GetRecActividad
                    {
                        IDCuenta = Settings.IdCuenta,
                        IDMision = CurrentMissionActivity.IdMision,
                        IDActividad = CurrentMissionActivity.IdActividad,
                        IDActividadRow = -1,
                        IDRecursoRow = -1,
                        IDTipoRecurso = 1,
                        IDMedio = -1
                    });
                    Gallery = ListRec;
                    // TieneGaleria runs after the switch and sets VisibleImagenes, VisibleAudios
                    // and VisibleVideos in every case, so only the camera, gallery and microphone
                    // flags chosen by the switch remain in effect.
                    TieneGaleria();
                    App.Instance.HidePopup();
                    // Halves the item count, rounds up and multiplies by 174. For example, 5 items
                    // give Ceiling(2.5) = 3, so the height is 522; a null gallery gives 0.
                    HPhotos = Math.Ceiling((Gallery?.Count ?? 0) / 2d) * 174;
                    
                }
                else if (parameters["Reload"] != null && (bool)parameters["Reload"])
                {
                    // The shared list is emptied before the request, so anything reading
                    // App.MissionsList while the request runs sees no missions rather than the
                    // previous ones.
                    App.MissionsList = new List<Mision>();
                    App.Instance.ShowPopupLoading(false);

                    // The lstMisionesApp list from the reply replaces the whole shared
                    // App.MissionsList.
                    App.MissionsList =  (await DataAccess.DataAccess.GetMisionLeer(
                        new Models.Custom.GetMisionLeer
                        {
                            IDCuenta = Settings.IdCuenta,
                            IDMision = -1,
                            incluirActividades = true,
                            incluirRecursos = true,
                            IDEstado = -1
                        })).lstMisionesApp;


                    // Uses CurrentMissionActivity from an earlier arrival, so this path relies on
                    // the page having been opened once with a "MissionActivity" parameter.
                    var ListRec = await DataAccess.DataAccess.ActividadesRecursosLeer(new GetRecActividad
                    {
                        IDCuenta = Settings.IdCuenta,
                        IDMision = CurrentMissionActivity.IdMision,
                        IDActividad = CurrentMissionActivity.IdActividad,
                        IDActividadRow = -1,
                        IDRecursoRow = -1,
                        IDTipoRecurso = -1,
                        IDMedio = -1
                    });

                    Gallery = ListRec;


                    switch (((TipoMisionActividad)CurrentMissionActivity.IdTipoMision))
                    {
                        case TipoMisionActividad.TomaAudio:
                            VisibleCamara = false;
                            VisibleGaleria = false;
                            VisibleMicrofono = true;
                            VisibleAudios = true;
                            VisibleImagenes = false; 
                            break;
                        case TipoMisionActividad.TomaVideo:
                            VisibleCamara = true;
                            VisibleGaleria = false;
                            VisibleMicrofono = false;
                            VisibleVideos = true;
                            VisibleImagenes = false;
                            VisibleAudios = false;
                            break;
                        default:
                            VisibleCamara = true;
                            VisibleMicrofono = false;
                            //  ParametrosConceptosLeer - Posicion 5 (IDParametroConcepto)
                            PhotoGaleryParametersConcepts = await DataAccess.DataAccess.ParametrosConceptos(App.CurrentProgram.IDEmpresaPromotoraPpal, 163, 5);
                            if (PhotoGaleryParametersConcepts != null)
                            {

                                VisibleGaleria = Boolean.Parse(PhotoGaleryParametersConcepts[0].ValorParametro);
                            }
                            else
                            {
                                VisibleGaleria = true;
                            }
                            VisibleImagenes = true;
                            VisibleAudios = false;
                            VisibleVideos = false;
                            break;
                    }

                    // As in the first path, TieneGaleria then sets the list flags from the
                    // reloaded gallery. HPhotos keeps the value computed on the earlier arrival.
                    TieneGaleria();
                    App.Instance.HidePopup();
                }
            }
            catch (Exception E)
            {
                // Unlike the catch in OnNavigatingTo, this handler shows the error but does not
                // report it to Crashes.
                App.Instance.HidePopup();
                var dialogParams = new DialogParameters();
                dialogParams.Add("Message", E.Message);
                dialogParams.Add("Button", "Aceptar");
                dialogParams.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Derives NotFiles and the list flags from Gallery. A null or empty gallery sets NotFiles
        /// and hides images, and a non-empty one clears NotFiles and shows images. Audios and
        /// videos are hidden in every case.
        /// </summary>
        public void TieneGaleria()
        {
            if (Gallery == null)
            {
                NotFiles = true;
                VisibleImagenes = false;
                VisibleAudios = false;
                VisibleVideos = false;
            }
            else
            {
                if (Gallery != null && Gallery.Count == 0)
                {
                    NotFiles = true;
                    VisibleImagenes = false;
                }
                else if (Gallery != null && Gallery.Count > 0)
                {
                    NotFiles = false;
                    VisibleImagenes = true;
                }
                VisibleAudios = false;
                VisibleVideos = false;
            }
        }
        //Validar si ya al menos se tiene un registro
        public bool NotFiles
        {
            get { return _NotFiles; }
            set { SetProperty(ref _NotFiles, value); }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Refreshes data only when an activity is already loaded. It reloads the mission held by
        /// MissionDetailPageViewModel.Instance, replaces App.MissionsList with the reply, and
        /// re-selects both the mission and the activity from it. As an async void handler it
        /// returns to Prism at its first await, so the refresh can finish after later navigation
        /// callbacks.
        /// </summary>
        public async void OnNavigatingTo(INavigationParameters parameters)
        {
            if (CurrentMissionActivity != null)
            {
                try
                {
                    UserMissions missions = await DataAccess.DataAccess.GetMisionLeer(new Models.Custom.GetMisionLeer
                    {
                        IDCuenta = Settings.IdCuenta,
                        IDEstado = -1,
                        IDMision = MissionDetailPageViewModel.Instance.CurrentMission.IdMision,
                        incluirActividades = true,
                        incluirRecursos = true
                    });
                    App.Instance.HidePopup();
                    App.MissionsList = missions.lstMisionesApp;


                    // If the reply lacks this mission, Find returns null, and dereferencing it on
                    // the next line raises an exception that the catch below handles.
                    MissionDetailPageViewModel.Instance.CurrentMission = App.MissionsList.Find(m => m.IdMision == MissionDetailPageViewModel.Instance.CurrentMission.IdMision);
                    // The activity is matched by IdActividad, so the activity being viewed is
                    // kept.
                    CurrentMissionActivity = MissionDetailPageViewModel.Instance.CurrentMission.LstActividades.FirstOrDefault(p => p.IdActividad == CurrentMissionActivity.IdActividad);
                    App.Instance.HidePopup();
                }
                catch (Exception E)
                {
                    // Errors on this path are sent to App Center Crashes and also shown in the
                    // generic popup, which is opened without a close callback.
                    Crashes.TrackError(E);
                    App.Instance.HidePopup();
                    var dialogParams = new DialogParameters();
                    dialogParams.Add("Message", E.Message);
                    dialogParams.Add("Button", "Aceptar");
                    dialogParams.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams);
                }
                finally
                {
                    App.Instance.HidePopup();
                }
            }
        }

        /// <summary>
        /// Needs both microphone and location permissions, and requests each one that is not
        /// already granted; the rationale check may then raise a popup whose close callback
        /// requests storage. Navigation happens only when both are Granted. If either status is
        /// Unknown nothing more happens; otherwise the user is offered the system settings.
        /// </summary>
        private async void RecordAudio()
        {
            if (!_cargando)
            {
                _cargando = true;

                PermissionStatus statusAudio = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);
                PermissionStatus statusGps = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (statusAudio != PermissionStatus.Granted)
                {
                    statusAudio = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Microphone))[Permission.Microphone];
                }
                if (statusGps != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                    statusGps = results[Permission.Location];
                }
                var validarMicrofono = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Microphone);
                var validarLocation = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);
                if (validarMicrofono || validarLocation)
                {
                    var dialogParams = new DialogParameters();
                    dialogParams.Add("Message", "Es requerido los permisos para continuar");
                    dialogParams.Add("Button", "Aceptar");
                    dialogParams.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallbackPermision);
                }                

                if (statusAudio == PermissionStatus.Granted && statusGps == PermissionStatus.Granted)
                {
                    var navigationParameters = new NavigationParameters
                    {
                        { nameof(MissionActivity), CurrentMissionActivity }
                    };
                    // nameof(RecordAudio) resolves to this method's name, so the page key used
                    // here is the string "RecordAudio".
                    await _navigationService.NavigateAsync(nameof(RecordAudio), navigationParameters);
                }
                else if (statusAudio != PermissionStatus.Unknown && statusGps != PermissionStatus.Unknown)
                {
                    // DisplayAlertAsync returns true for the "Si" button, and that choice opens
                    // this app's settings screen through Xamarin.Essentials.
                    if (await _dialogService.DisplayAlertAsync(String.Empty, "No es posible ingresar sin tener los permisos solicitados. ¿Desea cambiar los permisos de manera manual?", "Si", "No"))
                    {
                        AppInfo.ShowSettingsUI();
                    }
                }

                _cargando = false;
            }
        }

        private async void PlayAudioC()
        {
        }

        /// <summary>
        /// Opens TakePhotoPage in gallery mode, with "accion" set to "Galery", while the upload
        /// count is below the activity's limit; otherwise it shows the limit popup.
        /// </summary>
        async void GotoGallery()
        {
            if (!_cargando)
            {
                _cargando = true;

                // A null Gallery counts as no uploads. The comparison is strict, so with a limit of 3 a
                // fourth upload is refused once 3 exist.
                if ((Gallery?.Count ?? 0) < CurrentMissionActivity.NoMaxEventosPermitidos)
                {
                    var navigationParameters = new NavigationParameters
                    {
                        { nameof(MissionActivity), CurrentMissionActivity },
                        { "accion","Galery"}
                    };
                    await _navigationService.NavigateAsync(nameof(TakePhotoPage), navigationParameters);
                }
                else
                {
                    var dialogParams = new DialogParameters();
                    dialogParams.Add("Message", "Ya subiste el límite de fotos permitidas para participar");
                    dialogParams.Add("Button", "Aceptar");
                    dialogParams.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                }

                _cargando = false;
            }
        }

        /// <summary>
        /// Opens ImageGalleryPage for the current activity. The busy flag stays set until
        /// NavigateAsync completes, so repeated taps during the navigation are ignored.
        /// </summary>
        async void MisFotos()
        {
            if (!_cargando)
            {
                _cargando = true;


                var navigationParameters = new NavigationParameters
                {
                    { nameof(MissionActivity), CurrentMissionActivity }
                };
                await _navigationService.NavigateAsync(nameof(ImageGalleryPage), navigationParameters);

                _cargando = false;
            }
        }

        /// <summary>
        /// Maps the activity type to a capture action in two steps. Photo types become "Photo", the
        /// video type becomes "Video", and the survey and audio types become "Cancelar", which
        /// stops here. A type not named in the switch leaves action2 empty, passes the check, and
        /// continues with an empty action.
        /// </summary>
        private async void GotoTake()
        {
            string action = string.Empty;
            String action2 = "";
            switch ((TipoMisionActividad)CurrentMissionActivity.IdTipoMision)
            {
                case TipoMisionActividad.TomarFoto:
                    action2 = "Foto";
                    break;
                case TipoMisionActividad.ResponderEncuesta:
                    action2 = "Cancelar";
                    break;
                case TipoMisionActividad.TomarFotoReconocimiento:
                    action2 = "Foto";
                    break;
                case TipoMisionActividad.TomaAudio:
                    action2 = "Cancelar";
                    break;
                case TipoMisionActividad.TomaVideo:
                    action2 = "Video";
                    break;
            }
            if (action2 != "Cancelar")
            {
                switch (action2)
                {
                    case "Foto":
                        action = "Photo";
                        break;
                    case "Video":
                        action = "Video";
                        break;
                }
                ActionActivity = action;
                if (!_cargando)
                {
                    _cargando = true;
                    // Unlike GotoGallery, this count has no null fallback, so Gallery must already
                    // have been set by OnNavigatedTo.
                    if (Gallery.Count < CurrentMissionActivity.NoMaxEventosPermitidos)
                    {
                        // validarPermisosActivos is async void and is not awaited, so _cargando is
                        // cleared below as soon as that method reaches its first await, not when
                        // its navigation finishes.
                        validarPermisosActivos(action);
                    }
                    else
                    {
                        var dialogParams = new DialogParameters();
                        dialogParams.Add("Message", "Ya subiste el límite de fotos permitidas para participar");
                        dialogParams.Add("Button", "Aceptar");
                        dialogParams.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);
                    }

                    _cargando = false;
                }
            }
        }

        /// <summary>
        /// Checks the storage, location, camera and photos permissions, requests each one not yet
        /// granted, then runs the rationale popup check. Navigation to TakePhotoPage with the given
        /// action happens when storage, location and camera are Granted. The settings prompt
        /// appears only when none of those three statuses is Unknown.
        /// </summary>
        private async void validarPermisosActivos(string Accion)
        {
            try
            {

                PermissionStatus statusStorage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                PermissionStatus statusGps = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                PermissionStatus statusCamara = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                PermissionStatus statusPhotos = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
                if (statusStorage != PermissionStatus.Granted)
                {
                    statusStorage = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage))[Permission.Storage];
                }
                if (statusGps != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                    statusGps = results[Permission.Location];
                }
                if (statusCamara != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                    statusCamara = results[Permission.Camera];
                }
                if (statusPhotos != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
                    statusPhotos = results[Permission.Photos];
                }

                // Started without awaiting, so its rationale popup can appear while the checks and
                // navigation below continue.
                ValidarPopUpPermisos();

                if (statusStorage == PermissionStatus.Granted && statusGps == PermissionStatus.Granted && statusCamara == PermissionStatus.Granted && statusStorage == PermissionStatus.Granted)
                {
                    var navigationParameters = new NavigationParameters
                    {
                        { nameof(MissionActivity), CurrentMissionActivity },
                        { "accion", Accion}
                    };
                    await _navigationService.NavigateAsync(nameof(TakePhotoPage), navigationParameters);
                }
                else if (statusStorage != PermissionStatus.Unknown && statusGps != PermissionStatus.Unknown && statusCamara != PermissionStatus.Unknown && statusStorage != PermissionStatus.Unknown)
                {
                    if (await _dialogService.DisplayAlertAsync(String.Empty, "No es posible ingresar sin tener los permisos solicitados. ¿Desea cambiar los permisos de manera manual?", "Si", "No"))
                    {
                        AppInfo.ShowSettingsUI();
                    }
                }
            }
            catch (Exception)
            {
                
            }

        }

        /// <summary>
        /// Shows the generic permission popup when the plugin reports that a rationale should be
        /// shown for any of the four permissions; closing that popup runs
        /// CloseDialogCallbackPermision.
        /// </summary>
        private async void ValidarPopUpPermisos()
        {
            var validarStorage = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage);
            var validarLocation = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);
            var validarCamera = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera);
            var validarPhotos = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos);
            if (validarStorage || validarLocation || validarCamera || validarPhotos)
            {
                var dialogParams = new DialogParameters();
                dialogParams.Add("Message", "Es requerido los permisos para continuar");
                dialogParams.Add("Button", "Aceptar");
                dialogParams.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallbackPermision);
            }
        }

        /// <summary>
        /// Empty callback, passed where the popup only needs to be dismissed.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Requests the storage permission after the permission popup closes. The async lambda runs
        /// on a new Task that is started and not awaited, so this callback returns at once and the
        /// resulting status is not used.
        /// </summary>
        private async void  CloseDialogCallbackPermision(IDialogResult dialogResult)
        {
            Task openPhotoPickerTask = new Task(async () =>
            {
                var storageStatus = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                return;
            });
            openPhotoPickerTask.Start();


        }
    }
}
