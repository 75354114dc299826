/*
 * Lets the user take a photo, pick one from the gallery or record a short video for a mission
 * activity, then uploads it with a description and the device position. OnNavigatedTo reads the
 * activity and an action string from the navigation parameters and starts the matching capture
 * method. Each capture path copies the media into the File byte array, stores its path in FilePath
 * and sets IsPhotoTaken, or shows a generic popup dialog whose close callback goes back, retries
 * or opens settings. OnContinueToUpload, bound through a command, validates Description, reads the
 * position, builds the upload request from the activity, FilePath and File, and posts it. Outcomes
 * other than success end in GoBack, which publishes a reload event and returns to the previous
 * page with a Reload parameter.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using NorleTro.Models.Custom;
using NorleTro.Models;
using NorleTro.DataAccess;
using Prism.Events;
using NorleTro.Events;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using Rg.Plugins.Popup.Services;
using static Xamarin.Forms.Device;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Permissions;
using NorleTro.Views.PopUp;
using Prism.Services.Dialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using NorleTro.Controls;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Implements INavigationAware so Prism calls OnNavigatedTo with the parameters passed by the
    /// page that opened this one; that call is what starts a capture.
    /// </summary>
    public class TakePhotoPageViewModel : BindableBase, INavigationAware
	{
        readonly IPageDialogService _dialogService;
        readonly IEventAggregator _ea;
        readonly IDialogService _PopUpService;
        readonly INavigationService _navigationService;
        private MissionActivity _currentMissionActivity;
        private string _description;
        private string _title;
        private string _filePath;
        /// <summary>
        /// Static handle to the most recently constructed instance; the constructor overwrites it
        /// each time a new view model is built.
        /// </summary>
        public static TakePhotoPageViewModel Instance;
        private bool _isPhotoTaken;
        private bool _isInvalidUserName;
        private bool _isVideo;
        private bool _isPhoto;

        private string _tipoPunto;
        public string TipoPunto
        {
            get
            {
                return _tipoPunto;
            }

            set
            {
                SetProperty(ref _tipoPunto, value);
            }
        }
        /// <summary>
        /// Starts with the same color the IsInvalidUserName setter picks for false, so the entry
        /// looks unmarked before any validation runs.
        /// </summary>
        private Color _colorEntryUser = Constants.LabelEntryColor;



        /// <summary>
        /// TipoPunto is copied from App.TipoPunto once here, so later changes to App.TipoPunto do
        /// not reach this page. Description starts as an empty string rather than null, so the Trim
        /// call in OnContinueToUpload has a value to work on.
        /// </summary>
        public TakePhotoPageViewModel(INavigationService navigationService, IPageDialogService dialogService,  IEventAggregator ea, IDialogService PopUpService)
        {
            _ea = ea;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            TipoPunto = App.TipoPunto;
            Instance = this;
            OnSelectActionCancelCommand = new DelegateCommand(OnSelectActionCancel);
            OnContinueToUploadCommand = new DelegateCommand(OnContinueToUpload);

            FilePath = "";
            IsPhotoTaken = false;
            Description = "";
        }

        /// <summary>
        /// The setter changes ColorEntryUser before storing the flag, so the entry color and the
        /// flag change together. OnContinueToUpload sets it to true when the description fails
        /// validation and to false once the description passes.
        /// </summary>
        public bool IsInvalidUserName
        {
            get
            {
                return _isInvalidUserName;
            }
            set
            {
                if (value)
                    ColorEntryUser = Constants.ErrorEntryColor;
                else
                    ColorEntryUser = Constants.LabelEntryColor;

                SetProperty(ref _isInvalidUserName, value);
            }
        }
        public Color ColorEntryUser
        {
            get
            {
                return _colorEntryUser;
            }

            set
            {
                SetProperty(ref _colorEntryUser, value);
            }
        }
        public string FilePath2 { get; set; }
        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                SetProperty(ref _filePath, value);
            }
        }
        /// <summary>
        /// Holds every byte of the captured or picked media. The bytes are copied out of the plugin
        /// stream before the media file is disposed, and are later passed to PostUploadRecursoV2
        /// together with FilePath.
        /// </summary>
        public byte[] File
        {
            get
            {
                return _File;
            }

            set
            {
                SetProperty(ref _File, value);
            }
        }
        /// <summary>
        /// Becomes true only after a capture path has filled FilePath and File; a cancel or an
        /// error leaves it false.
        /// </summary>
        public bool IsPhotoTaken
        {
            get
            {
                return _isPhotoTaken;
            }

            set
            {
                SetProperty(ref _isPhotoTaken, value);
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetProperty(ref _description, value);
            }
        }
        /// <summary>
        /// IsVideo and IsPhoto are set as a pair in OnNavigatedTo. The photo state is the default,
        /// and only the "Video" action turns it around.
        /// </summary>
        public bool IsVideo
        {
            get
            {
                return _isVideo;
            }

            set
            {
                SetProperty(ref _isVideo, value);
            }
        }
        public bool IsPhoto
        {
            get
            {
                return _isPhoto;
            }

            set
            {
                SetProperty(ref _isPhoto, value);
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                SetProperty(ref _title, value);
            }
        }
        public MissionActivity CurrentMissionActivity
        {
            get
            {
                return _currentMissionActivity;
            }

            set
            {
                SetProperty(ref _currentMissionActivity, value);
            }
        }
		public DelegateCommand OnSelectActionCancelCommand { get; set; }
        public DelegateCommand OnContinueToUploadCommand { get; set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Nothing happens unless the parameters carry a non-null MissionActivity. When one is
        /// present, the code also reads an "accion" entry and calls ToString on it, so that entry
        /// is expected alongside the activity.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {

            if ((MissionActivity)parameters["MissionActivity"] != null)
            {
                CurrentMissionActivity = (MissionActivity)parameters["MissionActivity"];
                string action = parameters["accion"].ToString();
                IsPhoto = true;
                IsVideo = false;

                // "Galery" opens the picker, "Photo" the camera and "Video" the recorder. Any
                // other value leaves Title unset and starts no capture. The capture methods are
                // async void, so this method returns before the user has finished capturing.
                switch (action)
                {
                    case "Galery":
                        Title = "Confirmar foto";
                        PickPhoto();
                        break;
                    case "Photo":
                        Title = "Confirmar foto";
                        UseCamera();
                        break;
                    case "Video":
                        IsVideo = true;
                        IsPhoto = false;
                        Title = "Confirmar video";
                        UseCameraVideo();
                        break;
                    default:
                        break;
                }
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Leaves the page without publishing the reload event, unlike GoBack.
        /// </summary>
        async void OnSelectActionCancel()
        {
            await _navigationService.GoBackAsync();
        }
           

        /// <summary>
        /// Only the exact string "camera" opens the camera; any other value, including an empty
        /// string, opens the gallery picker.
        /// </summary>
        private void TakePhoto(string action)
        {
            if (action == "camera")
            {
                UseCamera();
            }
            else
            {
                PickPhoto();
            }

        }
        /// <summary>
        /// Records a clip through the media plugin, asking for a 15 second length at medium quality
        /// and compression quality 25. Any exception, such as one raised when permissions are
        /// denied, lands in the catch. Its dialog callback restarts recording on Android, so each
        /// further failure shows the dialog again.
        /// </summary>
        private async void UseCameraVideo()
        {
            try
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    DialogParameters parameters = new DialogParameters
                    {
                        { "Message", "La cámara no esta disponible" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                }

                // The name is the local time in yyyyMMdd_HHmmss form followed by "video.mp4". Two
                // recordings started in the same second therefore get the same name in the
                // Constants.AppName directory.
                var file = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions
                {
                    Name = $"{DateTime.Now:yyyyMMdd_HHmmss}" + "video.mp4",
                    Directory = Constants.AppName,
                    DesiredLength = TimeSpan.FromSeconds(15),
                    CompressionQuality = 25,
                    Quality = VideoQuality.Medium
                });

                // A null result means the user left the recorder without saving; the dialog
                // callback then returns to the previous page.
                if (file == null)
                {
                    DialogParameters parameters = new DialogParameters
                    {
                        { "Message", "Has cancelado subir video!" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBack);
                    return;
                }
                else
                {
                    FilePath = file.Path;


                    // The whole stream is copied into memory before the MediaFile is disposed, so
                    // File stays usable after the plugin's file handle is released; the full clip
                    // is held in memory.
                    MemoryStream ms = new MemoryStream();
                    file.GetStream().CopyTo(ms);
                    file.Dispose();

                    File = ms.ToArray();
                    IsPhotoTaken = true;
                }
            }
            catch (Exception e)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", "los permisos de uso de video y alamacenamiento son necesarios para continuar" },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackVideoNavigateBackOnPlataform);
            }
        }

        /// <summary>
        /// Used after the user cancels a capture or pick; it goes back without publishing the
        /// reload event.
        /// </summary>
        private async void CloseDialogCallbackNavigateBack(IDialogResult dialogResult)
        {
            await _navigationService.GoBackAsync();
        }
        /// <summary>
        /// On iOS the page goes back and then opens the app's settings page so permissions can be
        /// granted there. On Android, closing the dialog starts recording again. On any other
        /// platform nothing happens.
        /// </summary>
        private async void CloseDialogCallbackVideoNavigateBackOnPlataform(IDialogResult dialogResult)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                        await _navigationService.GoBackAsync();
                        Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                    break;
                case Device.Android:
                    UseCameraVideo();
                    break;
            }
        }
        /// <summary>
        /// Initializes the media plugin before reading its capability flags. It then picks a photo
        /// size and compression quality by platform and version, and awaits the capture so that
        /// errors inside it reach this catch.
        /// </summary>
        private async void UseCamera()
        {
            try
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    DialogParameters parameters = new DialogParameters
                    {
                        { "Message", "La cámara no esta disponible" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                }

                // Keeps the major version, meaning the text before the first dot: "10.0.1" becomes
                // "10", and "9" stays "9". If that text is not numeric, int.Parse below throws
                // into the catch of this method.
                var versionNumberPlatform = DeviceInfo.VersionString.Contains('.') ? DeviceInfo.VersionString.Substring(0, DeviceInfo.VersionString.IndexOf('.')) : DeviceInfo.VersionString;

                if (Device.RuntimePlatform == Device.Android)
                {
                    // Android major versions above 8, such as 9 or 10, use Medium size at quality
                    // 85. Version 8 and below use Small at 70. Every non-Android platform uses
                    // Full at 75.
                    if (int.Parse(versionNumberPlatform) > 8)
                    {
                        // Awaited, so exceptions from the capture itself reach the catch in this
                        // method.
                        await LlamarCamaraResolucionAsync(PhotoSize.Medium, 85);
                    }
                    else
                    {
                        await LlamarCamaraResolucionAsync(PhotoSize.Small, 70);
                    }
                }
                else
                {
                    await LlamarCamaraResolucionAsync(PhotoSize.Full, 75);
                }
            }
            catch (Exception e)
            {
                DialogParameters parameters = new DialogParameters
                {
                    { "Message", "los permisos de uso de camara y almacenamiento son necesarios para continuar" },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };

                // Same retry and settings behavior as the video path, applied to UseCamera through
                // the camera callback.
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackCameraNavigateBackOnPlataform);
            }
        }
        /// <summary>
        /// Takes a photo with the rear camera, with no rotation and no saved metadata. comprimir is
        /// passed as the plugin's compression quality. Exceptions from TakePhotoAsync are not
        /// caught here and reach the caller's catch. ConfigureAwait(true) resumes on the captured
        /// context, so the property setters below raise their change notifications there.
        /// </summary>
        private async Task LlamarCamaraResolucionAsync(PhotoSize size, int comprimir)
        {

            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                PhotoSize = size,
                CompressionQuality = comprimir,
                RotateImage = false,
                SaveMetaData = false,
                CustomPhotoSize = 25,
                DefaultCamera = CameraDevice.Rear,
            }).ConfigureAwait(true);

            // A null result means the user closed the camera without taking a picture; the dialog
            // callback then returns to the previous page.
            if (file == null)
            {
                DialogParameters parameters = new DialogParameters
                    {
                        { "Message", "Has cancelado subir tus fotos!" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBack);
            }
            else
            {
                FilePath = file.Path;

                MemoryStream ms = new MemoryStream();
                file.GetStream().CopyTo(ms);
                file.Dispose();

                File = ms.ToArray();

                IsPhotoTaken = true;
            }
        }
        /// <summary>
        /// On iOS the page goes back and then opens the app's settings page. On Android, closing
        /// the dialog starts the camera again through UseCamera.
        /// </summary>
        private async void CloseDialogCallbackCameraNavigateBackOnPlataform(IDialogResult dialogResult)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                        await _navigationService.GoBackAsync();
                        Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                    break;
                case Device.Android:
                    UseCamera();
                    break;
            }

        }

        /// <summary>
        /// Opens the gallery picker for a Large photo at compression quality 25. When picking is
        /// not supported, the user sees a message and stays on the page. Other errors use a
        /// callback that reopens the picker on every platform, unlike the camera and video paths,
        /// which split by platform.
        /// </summary>
        private async void PickPhoto()
        {
            try
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    DialogParameters parameters = new DialogParameters
                    {
                        { "Message", "No hay permiso para escoger las fotos." },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    return;
                }

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Large,
                    RotateImage = false,
                    SaveMetaData = false,
                    CompressionQuality = 25,
                    CustomPhotoSize = 25
                }).ConfigureAwait(true);

                if (file == null)
                {
                    DialogParameters parameters = new DialogParameters
                    {
                        { "Message", "Has cancelado subir tus fotos!" },
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBack);
                    return;
                }
                else
                {
                    FilePath = file.Path;


                    MemoryStream ms = new MemoryStream();
                    file.GetStream().CopyTo(ms);
                    file.Dispose();

                    File = ms.ToArray();

                    IsPhotoTaken = true;
                }
            }
            catch (Exception e)
            {

                DialogParameters parameters = new DialogParameters
                {
                    { "Message", "el permiso de acceso del contenido multimeda es necesario para continuar" },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackPickPhoto);

            }
        }
        /// <summary>
        /// An empty callback for dialogs that should simply close and leave the page as it is.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Reopens the picker after an error dialog is closed, so a repeating error keeps showing
        /// the dialog until a pick succeeds or is cancelled.
        /// </summary>
        private void CloseDialogCallbackPickPhoto(IDialogResult dialogResult)
        {


            PickPhoto();
        }

        /// <summary>
        /// Latitude, Altitude and Longitude are filled in OnContinueToUpload from the geolocator.
        /// They are all set to 0 when no position could be read, and sent that way in the upload
        /// request.
        /// </summary>
        public double Latitude
        {
            get
            {
                return _latitude;
            }

            set
            {
                SetProperty(ref _latitude, value);
            }
        }
        public double Altitude
        {
            get
            {
                return _altitude;
            }

            set
            {
                SetProperty(ref _altitude, value);
            }
        }
        public double Longitude
        {
            get
            {
                return _longitude;
            }

            set
            {
                SetProperty(ref _longitude, value);
            }
        }
        private double _altitude;
        private double _latitude;
        private double _longitude;
        private byte[] _File;


        /// <summary>
        /// Does nothing at all when CurrentMissionActivity is null. The trimmed description is
        /// written back to the bound property, and it must be at least 2 characters long. For
        /// example, "  a " trims to "a", which has length 1 and is rejected, while "ok" is
        /// accepted.
        /// </summary>
        async void OnContinueToUpload ()
        {
            try
            {
                if (CurrentMissionActivity != null)
                {
                    Description = Description.Trim();
                    if (Description.Length > 1)
                    {
                        // The loading popup is only shown past validation. Each upload outcome
                        // below hides it before showing a dialog, and the outer catch hides it as
                        // well.
                        App.Instance.ShowPopupLoading();

                        IsInvalidUserName = false;

                        try
                        {
                            // Waits at most 10 seconds for a position. Any exception, such as a
                            // timeout or a denied permission, sets all three values to 0 so the
                            // upload still goes ahead.
                            Position cPosition = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10)).ConfigureAwait(true);

                            this.Altitude = cPosition.Altitude;
                            this.Latitude = cPosition.Latitude;
                            this.Longitude = cPosition.Longitude;
                        }
                        catch
                        {
                            this.Altitude = 0;
                            this.Latitude = 0;
                            this.Longitude = 0;
                        }

                        // Takes the text after the last dot; for example, "/storage/IMG_1.jpg"
                        // gives "jpg". A path with no dot yields the whole path.
                        var getV2Recurso = FilePath.Split('.').ToList().LastOrDefault();

                        // The same extension is sent in both ExtensionArchivo and ExtensionData.
                        // The account and person ids come from Settings, and the numeric ids are
                        // sent as they stand.
                        V2Recursos v2Recursos = new V2Recursos
                        {
                            IDActividad = CurrentMissionActivity.IdActividad,
                            IDCuenta = Settings.IdCuenta,
                            IDTipoRecurso = 13,
                            Descripcion = Description,
                            IDConcepto = 15,
                            IDMision = CurrentMissionActivity.IdMision,
                            IDPrograma = Constants.IdProgram,
                            ExtensionArchivo = getV2Recurso,
                            ExtensionData = getV2Recurso,
                            Altitud = this.Altitude,
                            IDIdioma = 0,
                            IDCodigo = Settings.IdPersonaAutenticada,
                            CantidadProrrateo = 0,
                            Latitud = this.Latitude,
                            Longitud = this.Longitude
                        };




                        try
                        {
                            ResponseV2Recursos responseV2Recursos = await DataAccess.DataAccess.PostUploadRecursoV2(v2Recursos, this.File, this.FilePath).ConfigureAwait(true);

                            App.Instance.HidePopup();

                            // A null Error is handled as a failure and shows App.AppErrorMessage.
                            // A non-null Error whose IDCodigo is 0 counts as success; any other
                            // IDCodigo shows the server's Mensaje. All failure dialogs return to
                            // the previous page with reload.
                            if (responseV2Recursos.Error == null)
                            {
                                DialogParameters parameters = new DialogParameters
                                {
                                    { "Message", App.AppErrorMessage },
                                    { "Button", "Aceptar" },
                                    { "SVGImage", "SVGError.svg" }
                                };

                                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBackReload);
                            }
                            else
                            {
                                if (responseV2Recursos.Error.IDCodigo != 0)
                                {
                                    DialogParameters parameters = new DialogParameters
                                    {
                                        { "Message", responseV2Recursos.Error.Mensaje },
                                        { "Button", "Aceptar" },
                                        { "SVGImage", "SVGError.svg" }
                                    };

                                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBackReload);
                                }
                                else
                                {
                                    // On success, a success popup is pushed through Rg popup
                                    // navigation and cannot be closed by tapping the background.
                                    // No navigation back happens from this method on this path.
                                    await PopupNavigation.PushAsync(new PopUp_Successful(2) { CloseWhenBackgroundIsClicked = false }, true);
                                }

                            }
                        }
                        catch (TaskCanceledException ex)
                        {
                            // A cancelled request is handled the same way as other exceptions: the
                            // loader is hidden, the exception message is shown, and the page then
                            // goes back with reload.
                            App.Instance.HidePopup();

                            DialogParameters parameters = new DialogParameters
                            {
                                { "Message", ex.Message},
                                { "Button", "Aceptar" },
                                { "SVGImage", "SVGError.svg" }
                            };

                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBackReload);
                        }
                        catch (Exception ex)
                        {
                            App.Instance.HidePopup();

                            DialogParameters parameters = new DialogParameters
                            {
                                { "Message", ex.Message },
                                { "Button", "Aceptar" },
                                { "SVGImage", "SVGError.svg" }
                            };

                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackNavigateBackReload);
                        }
                    }
                    else
                    {
                        // Reached when the trimmed description is shorter than 2 characters. The
                        // dialog leaves the page open, and IsInvalidUserName switches the entry to
                        // the error color.
                        DialogParameters parameters = new DialogParameters
                        {
                            { "Message", "La descripción es obligatoria" },
                            { "Button", "Aceptar" },
                            { "SVGImage", "SVGError.svg" }
                        };

                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);

                        IsInvalidUserName = true;

                    }

                }

            }
            catch (Exception exe)
            {
                // Catches exceptions from outside the upload try block. This dialog has no close
                // callback, so the page stays open.
                App.Instance.HidePopup();
                DialogParameters parameters = new DialogParameters
                    {
                        { "Message", exe.Message},
                        { "Button", "Aceptar" },
                        { "SVGImage", "SVGError.svg" }
                    };

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);

            }

        }
        /// <summary>
        /// Shared by all upload failure dialogs, so each of them ends by returning to the previous
        /// page with reload.
        /// </summary>
        private void CloseDialogCallbackNavigateBackReload (IDialogResult dialogResult)
        {
            GoBack();
        }

        /// <summary>
        /// Publishes UpdateEvent with "reload" before navigating, so subscribers refresh. The
        /// previous page also receives Reload = true in its navigation parameters.
        /// </summary>
        public async void GoBack ()
        {
            _ea.GetEvent<UpdateEvent>().Publish("reload");

            NavigationParameters navigationParametersProfile = new NavigationParameters()
            {
                    { "Reload", true }
            };

            await _navigationService.GoBackAsync(navigationParametersProfile);
        }
    }
}
