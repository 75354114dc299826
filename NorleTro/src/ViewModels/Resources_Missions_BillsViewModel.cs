/*
 * Lets the user attach a photo to a mission activity and upload it with a description.
 * OnNavigatedTo reads the MissionActivity and starts either the gallery picker or the camera. The
 * chosen image is read fully into memory and held as a Base64 string in ImageBase64, alongside
 * FilePath and IsPhotoTaken. OnContinueToUpload validates the trimmed Description, then sends the
 * image, the session settings and the activity ids to SubirRecursoMisiones. Every outcome is shown
 * in the generic message popup, and the popup's close callback decides what happens next: stay on
 * the page, retry, go back, or publish a reload event and go back.
 */
using System;
using System.IO;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.DataAccess;
using NorleTro.Events;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Implements INavigationAware directly, so OnNavigatedTo runs each time this page is navigated
    /// to, and it starts a new capture each time.
    /// </summary>
    public class Resources_Missions_BillsViewModel : BindableBase, INavigationAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly IEventAggregator _ea;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        /// <summary>
        /// Set only from the navigation parameter; supplies IdMision, IdActividad and the
        /// confirmation message used by OnContinueToUpload.
        /// </summary>
        private MissionActivity _currentMissionActivity;
        private string _description;
        private string _filePath;
        /// <summary>
        /// Base64 text of the complete image file bytes, sent unchanged as recursoMediaStringBase64
        /// in the upload request.
        /// </summary>
        private string _imageBase64;
        private bool _isPhotoTaken;
        private bool _isInvalidUserName;
        /// <summary>
        /// Starts in the normal entry color and switches to the error color through the
        /// IsInvalidUserName setter.
        /// </summary>
        private Color _colorEntryUser = Constants.LabelEntryColor;

        public Resources_Missions_BillsViewModel(INavigationService navigationService, 
            IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService
            )
        {
            _ea = ea;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            OnSelectActionCancelCommand = new DelegateCommand(OnSelectActionCancel);
            OnContinueToUploadCommand = new DelegateCommand(OnContinueToUpload);

            // Description starts as an empty string so the Trim call in OnContinueToUpload has a
            // value even if the user never typed anything.
            FilePath = "";
            IsPhotoTaken = false;
            Description = "";
        }

        public bool IsInvalidUserName
        {
            get => _isInvalidUserName;
            set
            {
                // The color is assigned before the flag on every set, so the entry color and
                // IsInvalidUserName always change together.
                ColorEntryUser = value == true ? Constants.ErrorEntryColor : Constants.LabelEntryColor;
                SetProperty(ref _isInvalidUserName, value);
            }
        }
        public Color ColorEntryUser { get => _colorEntryUser; set => SetProperty(ref _colorEntryUser, value); }
        
        public string FilePath
        {
            get => _filePath;
            set => SetProperty(ref _filePath, value);
        }

        public string ImageBase64
        {
            get => _imageBase64;
            set => SetProperty(ref _imageBase64, value);
        }

        public bool IsPhotoTaken
        {
            get => _isPhotoTaken;
            set => SetProperty(ref _isPhotoTaken, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public MissionActivity CurrentMissionActivity
        {
            get => _currentMissionActivity;
            set => SetProperty(ref _currentMissionActivity, value);
        }

        public DelegateCommand OnSelectActionCancelCommand { get; set; }
        public DelegateCommand OnContinueToUploadCommand { get; set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Does nothing unless a MissionActivity parameter is present. Only the exact,
        /// case-sensitive value "Galery" opens the picker, and any other accion value opens the
        /// camera; for example, "camera" or "gallery" both lead to UseCamera.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters["MissionActivity"] != null)
            {
                CurrentMissionActivity = (MissionActivity)parameters["MissionActivity"];

                if (parameters["accion"].ToString() == "Galery")
                {
                    PickPhoto();
                }
                else
                {
                    UseCamera();
                }
            }
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Pops this page without uploading; any captured image is discarded along with the view
        /// model state.
        /// </summary>
        private async void OnSelectActionCancel()
        {
            await _navigationService.GoBackAsync();
        }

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
        
        #region Methods

        /// <summary>
        /// Uses a no-op callback when the camera is unavailable, so the user stays on the page. A
        /// null result means the user cancelled, and closing that popup navigates back. Any
        /// exception is handled by the permissions popup, whose callback depends on the platform.
        /// </summary>
        private async void UseCamera()
        {
            try
            { 
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    var parameters = new DialogParameters();
                    parameters.Add("Message", "La cámara no esta disponible");
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    return;
                }

                // Asks for a small photo at compression quality 30 from the rear camera, with no
                // rotation and no metadata.
                var mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.Small,
                    CompressionQuality = 30,
                    CustomPhotoSize = 30,
                    RotateImage = false,
                    SaveMetaData = false,
                    DefaultCamera = CameraDevice.Rear
                });
            
                if (mediaFile == null)
                {
                    var parameters = new DialogParameters();
                    parameters.Add("Message", "Has cancelado subir tus fotos!");
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                    
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackOnBack);
                    return;
                }
                    
                            
                FilePath = mediaFile.Path;
                // Copies the media stream into a MemoryStream before the media file is disposed,
                // so the bytes stay available afterward. For example, a 60,000-byte photo becomes
                // an 80,000-character Base64 string, because every 3 bytes become 4 characters.
                var stream = new MemoryStream();
                mediaFile.GetStream().CopyTo(stream);
                mediaFile.Dispose();
                var bytes = stream.ToArray();

                ImageBase64 = System.Convert.ToBase64String(bytes);
                // Set after ImageBase64, so anything bound to IsPhotoTaken sees the image data
                // already in place.
                IsPhotoTaken = true;
            }
            catch(Exception e)
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", "los permisos de uso de camara y alamacenamiento son necesarios para continuar");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackDeinedPermisons);
                return;
            }
        }
        
        /// <summary>
        /// On iOS it first leaves this page and then opens the app's settings. On Android it calls
        /// UseCamera again, so a repeated failure brings back the same popup. On any other platform
        /// nothing happens.
        /// </summary>
        private async void CloseDialogCallbackDeinedPermisons(IDialogResult dialogResult)
        {
            
            //Permissions
            switch (Device.RuntimePlatform)
            {
                //IS NOT ALLOWS TO SHOW appsettings again
                case global::Xamarin.Forms.Device.iOS:
                    await _navigationService.GoBackAsync();
                    Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                    break;
                case global::Xamarin.Forms.Device.Android:
                    this.UseCamera();
                   break;    
            }
        }
        
        /// <summary>
        /// Used after the user cancels a capture, so the page closes instead of sitting there with
        /// no image.
        /// </summary>
        private async void CloseDialogCallbackOnBack(IDialogResult dialogResult)
        {
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Follows the same flow as UseCamera, but with compression quality 25 and no camera check.
        /// Its exception popup retries PickPhoto on every platform.
        /// </summary>
        private async void PickPhoto()
        {
            try
            {
                
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    var parameters = new DialogParameters();
                    parameters.Add("Message", "No hay permiso para escoger las fotos.");
                    parameters.Add("Button", "Aceptar");
                    parameters.Add("SVGImage", "SVGError.svg");
                
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallback);
                    return;
                }
                
                    var mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 25,
                        RotateImage = false,
                        SaveMetaData = false,
                        CustomPhotoSize = 25
                    });
            
                    if (mediaFile == null)
                    {
                        var parameters = new DialogParameters();
                        parameters.Add("Message", "Has cancelado subir tus fotos!");
                        parameters.Add("Button", "Aceptar");
                        parameters.Add("SVGImage", "SVGError.svg");
                    
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackOnBack);
                        
                        return;
                    }
                        
                    FilePath = mediaFile.Path;
                    
                    //GET THE BASE64 Image
                    var stream = new MemoryStream();
                    mediaFile.GetStream().CopyTo(stream);
                    mediaFile.Dispose();
                    var bytes = stream.ToArray();

                    ImageBase64 = System.Convert.ToBase64String(bytes);
                    IsPhotoTaken = true;
            }
            catch(Exception e)
            {
                var parameters = new DialogParameters();
                parameters.Add("Message", "el permiso de acceso del contenido multimeda es necesario para continuar");
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters, CloseDialogCallbackPickPhoto);
                return;
            }
        }
        
        /// <summary>
        /// Re-opens the picker each time the permissions popup closes, so the user keeps being
        /// prompted until a pick succeeds or is cancelled.
        /// </summary>
        private void CloseDialogCallbackPickPhoto(IDialogResult dialogResult)
        {
            PickPhoto();
        }

        /// <summary>
        /// Does nothing when CurrentMissionActivity is null. The description is trimmed and written
        /// back before the length check, so the bound entry also shows the trimmed text. A
        /// description of "  a " becomes "a", whose length of 1 is rejected, while "ab" is
        /// accepted.
        /// </summary>
        private async void OnContinueToUpload()
        {
            try
            {
                if (CurrentMissionActivity != null)
                {
                    Description = Description.Trim();
                    if (Description.Length > 1)
                    {
                        // The loading popup is shown before the awaited request and hidden after
                        // it. The catch block also hides it, so an exception does not leave it on
                        // screen.
                        App.Instance.ShowPopupLoading(false);
                        IsInvalidUserName = false;
                        // Besides the ids from Settings, Constants and the activity, the request
                        // uses fixed values: width 150, height 200, quality factor 100, and
                        // extension "jpg" whatever the source file was.
                        var result = await DataAccess.DataAccess.SubirRecursoMisiones(new PostUploadMission
                        {
                            Usuario = Settings.UserName,
                            Password = Settings.Password,
                            SessionID = Settings.SessionId,
                            FactorHeight = 0,
                            FactorWidth = 0,
                            IDIdioma = Constants.IdIdioma,
                            IDRolAutenticado = Constants.IdRoleAutenticado,
                            IDTipoEquipoOrigen = Constants.EquipoOrigen,
                            recursoMediaStringBase64 = ImageBase64,
                            DescripcionRecurso = Description,
                            extensionNombreArchivo = "jpg",
                            IDCuenta = Settings.IdCuenta,

                            IntWidth = 150,
                            IntHeight = 200,
                            FactorCalidad = 100,
                            GrabarActividad = true,
                            IDMision = CurrentMissionActivity.IdMision,
                            IDActividad = CurrentMissionActivity.IdActividad,
                            IDActividadRow = -1,
                            IDConcepto = 15,
                            IDProceso = -1,
                            IDEntidad = Settings.IdPersonaAutenticada,
                            IDTipoRecurso = 13
                        });
                        
                        App.Instance.HidePopup();
                        // A first error entry with IDCodigo 0 is treated as success and shows the
                        // activity's own confirmation message; any other code shows that entry's
                        // Mensaje. All three branches close through the reload callback.
                        if (result.lstErrores != null)
                        {
                            if (result.lstErrores.FirstOrDefault().IDCodigo == 0)
                            {
                                var parameters = new DialogParameters();
                                parameters.Add("Message", CurrentMissionActivity.MsgConfirmacionEventoRealizado);
                                parameters.Add("Button", "Aceptar");
                                parameters.Add("SVGImage", "SVGError.svg");
                
                                _PopUpService.ShowDialog("PopUp_MensajeGenerico",parameters, CloseDialogCallbackBackReloaded);
                            }
                            else
                            {
                                var parameters = new DialogParameters();
                                parameters.Add("Message", result.lstErrores.FirstOrDefault().Mensaje);
                                parameters.Add("Button", "Aceptar");
                                parameters.Add("SVGImage", "SVGError.svg");
                
                                _PopUpService.ShowDialog("PopUp_MensajeGenerico",parameters, CloseDialogCallbackBackReloaded);
                            }
                        }
                        else
                        {

                            var parameters = new DialogParameters();
                            parameters.Add("Message", App.AppErrorMessage);
                            parameters.Add("Button", "Aceptar");
                            parameters.Add("SVGImage", "SVGError.svg");
                
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico",parameters, CloseDialogCallbackBackReloaded);
                        }
                        // Returns so the missing-description popup below is reached only when
                        // validation fails.
                        return;
                    }
                    
                    // Reached when the trimmed description has 0 or 1 characters. It shows the
                    // required-description popup and sets IsInvalidUserName, which turns the entry
                    // to the error color.
                    var parametersMessageValidateSend = new DialogParameters();
                    parametersMessageValidateSend.Add("Message", "La descripción es obligatoria");
                    parametersMessageValidateSend.Add("Button", "Aceptar");
                    parametersMessageValidateSend.Add("SVGImage", "SVGError.svg");
                
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico",parametersMessageValidateSend, CloseDialogCallback);
                        
                    IsInvalidUserName = true;

                }
            }
            catch (Exception e)
            {
                // Shows the exception's own message with no close callback, so the user stays on
                // the page and can try again.
                App.Instance.HidePopup();
                
                var parameters = new DialogParameters();
                parameters.Add("Message", e.Message);
                parameters.Add("Button", "Aceptar");
                parameters.Add("SVGImage", "SVGError.svg");
                
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);
            }
        }
        
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        
        /// <summary>
        /// Signals the reload through two channels: UpdateEvent subscribers receive "reload", and
        /// the previous page receives Reload = true in its navigation parameters.
        /// </summary>
        private async void CloseDialogCallbackBackReloaded(IDialogResult dialogResult)
        {
            //Instance of EventAggregator
            _ea.GetEvent<UpdateEvent>().Publish("reload");
            
            var navigationParams = new NavigationParameters
            {
                {"Reload", true}
            };
            await _navigationService.GoBackAsync(navigationParams);
        }
        #endregion
    }
}
