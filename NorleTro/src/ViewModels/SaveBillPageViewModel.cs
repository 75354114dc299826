/*
 * Lets the user capture or pick a bill photo, reads it into memory and uploads it with concept,
 * allocation count and coordinates. OnNavigatedTo reads the extra data, concept and take type from
 * the navigation parameters and starts either the camera or the gallery flow. Both flows require
 * location services to be enabled, copy the image into ImageByteArray and FilePath and set
 * IsPhotoTaken, or navigate back when no image comes back. OnContinueToUploadCommand builds a
 * V2Recursos request from the bound properties and posts it with the bytes. Every outcome is shown
 * in the generic popup dialog, whose close callback decides whether the page stays, goes back, or
 * publishes EventSaveBill and goes back with reload parameters.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using NorleTro.Util;
using NorleTro.Events;
using NorleTro.Services;
using System.Collections.Generic;

namespace NorleTro.ViewModels
{
    public class SaveBillPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IEventAggregator _ea;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// All messages in this class go through this service using the PopUp_MensajeGenerico
        /// dialog, with Message, Button and SVGImage parameters.
        /// </summary>
        private readonly IDialogService _PopUpService;

        private double _altitude;
        /// <summary>
        /// Filled from the DataAdicional navigation parameter and sent unchanged as DataAuxiliar in
        /// the upload request.
        /// </summary>
        private DataAdicionalRecursosV2 _dataAdicional;
        private int _cantidadProrrateo;
        private int _concepto;
        private string _filePath;
        private string _imageBase64;
        private bool _isPhotoTaken;
        private double _latitude;
        private double _longitude;
        public DataAdicionalRecursosV2 DataAdicional
        {
            get { return _dataAdicional; }
            set
            {
                SetProperty(ref _dataAdicional, value);

            }
        }
        /// <summary>
        /// The setter assigns the field directly and raises no property-changed notification,
        /// unlike the other bound properties.
        /// </summary>
        public int Concepto
        {
            get { return _concepto; }
            set
            {
                _concepto = value;
            }
        }
        public string Title { get; set; } = "Escanear Facturas";

        public SaveBillPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            IEventAggregator ea,
            IDialogService PopUpService)
        {

            _ea = ea;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;


            // The photo-action command is wired to OnSelectCancel, so invoking it only navigates
            // back.
            OnSelectActionPhotoCommand = new DelegateCommand(OnSelectCancel);
            OnContinueToUploadCommand = new DelegateCommand(OnContinueToUpload);

            IsPhotoTaken = false;
            // The upload only checks the upper bound of 10, so this starting value of 1 passes
            // that check.
            CantidadProrrateo = 1;
        }
        /// <summary>
        /// OnNavigatedTo compares this with the exact string "Camera"; any other value, including
        /// null, opens the gallery picker instead.
        /// </summary>
        public string TipoTake { get; set; }
        public string FilePath
        {
            get { return _filePath; }
            set { SetProperty(ref _filePath, value); }
        }
        public string ImageBase64
        {
            get { return _imageBase64; }
            set { SetProperty(ref _imageBase64, value); }
        }
        public bool IsPhotoTaken
        {
            get { return _isPhotoTaken; }
            set { SetProperty(ref _isPhotoTaken, value); }
        }
        public int CantidadProrrateo
        {
            get { return _cantidadProrrateo; }
            set { SetProperty(ref _cantidadProrrateo, value); }
        }

        public double Altitude
        {
            get { return _altitude; }
            set { SetProperty(ref _altitude, value); }
        }
        public double Latitude
        {
            get { return _latitude; }
            set { SetProperty(ref _latitude, value); }
        }
        public double Longitude
        {
            get { return _longitude; }
            set { SetProperty(ref _longitude, value); }
        }
        /// <summary>
        /// Stays null until the camera or gallery flow has read an image, and is sent as the file
        /// content on upload.
        /// </summary>
        public byte[] ImageByteArray { get; set; }
        /// <summary>
        /// The flows dispose this media file right after copying its stream, so only FilePath and
        /// ImageByteArray remain usable afterwards.
        /// </summary>
        private MediaFile MediaFile { get; set; }

        #region ICommand de botones
        public DelegateCommand OnSelectActionPhotoCommand { get; set; }
        public DelegateCommand OnContinueToUploadCommand { get; set; }
        #endregion

        #region ICommand de botones
        private async void OnSelectCancel()
        {
            await _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Dispatches on the lowercase string "camera"; any other action picks from the gallery.
        /// UseCamera and PickPhoto are async void, so this method does not wait for them, and each
        /// one shows and hides its own loading popup.
        /// </summary>
        private async Task TakePhotoAsync(string action)
        {
            App.Instance.ShowPopupLoading();
            if (await PermissionLocation.validateEnableLocation())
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
            else
            {
                CallPopUpError();
            }
            App.Instance.HidePopup();
        }  
       /// <summary>
       /// Closing this dialog runs CloseDialogCallback1, which navigates back, so a disabled
       /// location service sends the user off this page.
       /// </summary>
       private void CallPopUpError(){
            var logicaToast = new DialogParameters();
            logicaToast.Add("Message", "El servicio de localización no esta habilitado en el dispositivo, para continuar habilite la ubicación");
            logicaToast.Add("Button", "Aceptar");
            logicaToast.Add("SVGImage", "SVGError.svg");
            _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallback1);
       }
        /// <summary>
        /// The method is async void, so exceptions never reach the caller. The catch block below
        /// hides the loading popup and shows a fixed camera error.
        /// </summary>
        private async void UseCamera()
        {
            try
            {
                App.Instance.ShowPopupLoading();
                if (await PermissionLocation.validateEnableLocation())
                {
                    // When the media plugin fails to initialise, no photo is taken and no message
                    // is shown; the loading popup is still hidden below.
                    if (await CrossMedia.Current.Initialize())
                    {
                        // The GUID in the name gives every capture its own file name, and the
                        // small size with quality 30 keeps the uploaded bytes low.
                        var mediaStorangeOption = new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Small,
                            CompressionQuality = 30,
                            CustomPhotoSize = 30,
                            RotateImage = false,
                            SaveMetaData = false,
                            DefaultCamera = CameraDevice.Rear,
                            Name = $"uploadimage{Guid.NewGuid()}.jpg"
                        };
                        MediaFile = await CrossMedia.Current.TakePhotoAsync(mediaStorangeOption);
                        // A null result leads back to the previous page instead of leaving an
                        // empty photo screen.
                        if (MediaFile != null)
                        {
                            MediaFile.GetStream();
                            FilePath = MediaFile.Path;
                            // The stream is copied into a MemoryStream before the media file is
                            // disposed, so the byte array stays valid after disposal.
                            MemoryStream memory = new MemoryStream();
                            MediaFile.GetStream().CopyTo(memory);
                            MediaFile.Dispose();
                            ImageByteArray = memory.ToArray();
                            IsPhotoTaken = true;
                        }
                        else
                        {
                            await _navigationService.GoBackAsync();
                        }
                    }
                }
                else
                {
                    CallPopUpError();
                }
                // Runs on both the success and the go-back paths, since the navigation is awaited
                // before reaching here.
                App.Instance.HidePopup();
            }
            catch (Exception) {
                App.Instance.HidePopup();
                var logicaToast = new DialogParameters();
                logicaToast.Add("Message", "La cámara no esta disponible");
                logicaToast.Add("Button", "Aceptar");
                logicaToast.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallback);
            }
            
            

        }
        /// <summary>
        /// Same flow as UseCamera for a gallery image, with quality 25, an extra check that picking
        /// is supported, and the exception text shown in the catch instead of a fixed message.
        /// </summary>
        private async void PickPhoto() {
            try
            {
                App.Instance.ShowPopupLoading();
                if (await PermissionLocation.validateEnableLocation())
                {

                    await CrossMedia.Current.Initialize();
                    
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        var logicaToast = new DialogParameters();
                        logicaToast.Add("Message", "No hay permiso para escoger las fotos.");
                        logicaToast.Add("Button", "Aceptar");
                        logicaToast.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallback);
                        return;
                    }

                    await Task.Delay(100);
                    MediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                    {
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 25,
                        CustomPhotoSize = 25,
                        RotateImage = false,
                        SaveMetaData = false
                    });

                    // As in UseCamera, a null result navigates back, and a picked image is copied
                    // to memory before the media file is disposed.
                    if (MediaFile != null)
                    {
                        MediaFile.GetStream();
                        FilePath = MediaFile.Path;
                        MemoryStream memory = new MemoryStream();
                        MediaFile.GetStream().CopyTo(memory);
                        MediaFile.Dispose();
                        ImageByteArray = memory.ToArray();
                        IsPhotoTaken = true;
                    }
                    else
                    {
                        await _navigationService.GoBackAsync();
                    }
                }
                else
                {
                    CallPopUpError();
                }
                App.Instance.HidePopup();
            }
            catch (Exception ex) {
                App.Instance.HidePopup();
                var logicaToast = new DialogParameters();
                logicaToast.Add("Message", ex.Message);
                logicaToast.Add("Button", "Aceptar");
                logicaToast.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallback);
            }
        }
        /// <summary>
        /// Bound to OnContinueToUploadCommand; any exception, including one from the upload, ends
        /// in the catch below, which shows its message and hides the loading popup.
        /// </summary>
        private async void OnContinueToUpload()
        {
            try
            {
                // Only the upper bound is checked: 11 shows the limit message, while 0 or a
                // negative count is sent as is.
                if (CantidadProrrateo <= 10)
                {
                    App.Instance.ShowPopupLoading();
                    // Takes the text after the last dot, so "uploadimage1.photo.jpg" gives "jpg";
                    // a path without a dot gives the whole path, and a null FilePath throws into
                    // the catch.
                    var extension = FilePath.Split('.').ToList().LastOrDefault();
                    // Concepto 52 sets the description "Recibo Factura", and any other concept
                    // "Tracking de codigo"; the account and the authenticated person come from
                    // Settings.
                    V2Recursos obj = new V2Recursos()
                    {
                        IDActividad = -1,
                        IDCuenta = Settings.IdCuenta,
                        IDTipoRecurso = 13,
                        Descripcion = (Concepto == 52) ? "Recibo Factura" : "Tracking de codigo",
                        IDConcepto = Concepto,
                        IDMision = -1,
                        IDPrograma = Constants.IdProgram,
                        ExtensionArchivo = extension,
                        ExtensionData = extension,
                        Altitud = Altitude,
                        IDIdioma = Constants.IdIdioma,
                        IDCodigo = Settings.IdPersonaAutenticada,
                        CantidadProrrateo = CantidadProrrateo,
                        Latitud = Latitude,
                        Longitud = Longitude,
                        DataAuxiliar = DataAdicional
                    };

                    ResponseV2Recursos ResponseUpload = new ResponseV2Recursos();
                    // The continuation copies the response into ResponseUpload; if the post fails,
                    // reading Result throws inside the continuation and the await rethrows it into
                    // the catch.
                    await DataAccess.DataAccess.PostUploadRecursoV2(obj, this.ImageByteArray, FilePath)
                        .ContinueWith(terminado =>
                        {

                            ResponseUpload = terminado.Result;
                        });
                    App.Instance.HidePopup();
                    // Three outcomes: no Error object shows App.AppErrorMessage, Error.IDCodigo 0
                    // shows the server message with the success image, and any other code shows it
                    // with the error image. All three close through CloseDialogCallbackBackReload,
                    // so the page is left even after a failure.
                    if(ResponseUpload.Error != null)
                    {
                        if(ResponseUpload.Error.IDCodigo != 0)
                        {
                            var logicaToast = new DialogParameters();
                            logicaToast.Add("Message", ResponseUpload.Error.Mensaje);
                            logicaToast.Add("Button", "Aceptar");
                            logicaToast.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallbackBackReload);
                        }
                        else
                        {
                            var logicaToast = new DialogParameters();
                            logicaToast.Add("Message", ResponseUpload.Error.Mensaje);
                            logicaToast.Add("Button", "Aceptar");
                            logicaToast.Add("SVGImage", "SVGUploadSuccess.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallbackBackReload);
                        }
                    }
                    else
                    {
                        var logicaToast = new DialogParameters();
                        logicaToast.Add("Message", App.AppErrorMessage);
                        logicaToast.Add("Button", "Aceptar");
                        logicaToast.Add("SVGImage", "SVGError.svg");
                        _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallbackBackReload);
                    }
                }
                else
                {
                    var logicaToast = new DialogParameters();
                    logicaToast.Add("Message", "La cantidad de prorrateo no puede ser mayor a 10");
                    logicaToast.Add("Button", "Aceptar");
                    logicaToast.Add("SVGImage", "SVGError.svg");
                    // Uses the empty callback, so the user stays on this page to change the count
                    // and try again.
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallback);
                }

            }
            catch (Exception ex) {
                var logicaToast = new DialogParameters();
                logicaToast.Add("Message", ex.Message);
                logicaToast.Add("Button", "Aceptar");
                logicaToast.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", logicaToast, CloseDialogCallback);
                // Runs after the dialog is requested, so the loading popup is hidden on every
                // error path.
                App.Instance.HidePopup();
            }
        }
        /// <summary>
        /// Does nothing, so closing the dialog leaves the user on this page.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }
        /// <summary>
        /// Navigates back without awaiting; used only after the location-disabled message.
        /// </summary>
        private void CloseDialogCallback1(IDialogResult dialogResult)
        {
            _navigationService.GoBackAsync();

        }
        /// <summary>
        /// Publishes EventSaveBill with "Bill" first, then returns with LimpiarCampos set to true
        /// and the current Concepto, so the previous page receives both the event and the reload
        /// parameters.
        /// </summary>
        private void CloseDialogCallbackBackReload(IDialogResult dialogResult)
        {
            _ea.GetEvent<EventSaveBill>().Publish("Bill");
            NavigationParameters repo = new NavigationParameters
            {
                { "LimpiarCampos", true }
            };
            repo.Add("Concepto", Concepto);
            _navigationService.GoBackAsync(repo);

        }
        #endregion

        /// <summary>
        /// The caller must pass Concepto as an int, because the cast unboxes it directly;
        /// DataAdicional and TipoTake may be null.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            DataAdicional = (DataAdicionalRecursosV2)parameters["DataAdicional"];
            Concepto = (int)parameters["Concepto"];
            TipoTake = (string)parameters["TipoTake"];
            if (TipoTake == "Camera")
            {
                UseCamera();
            }
            else
            {
                PickPhoto();
            }
        }
    }
}
