/*
 * Shows a photo, or a recognition entry, together with its related images as a pageable
 * collection. OnNavigatedTo reads the selected ActivityResource and a type code from the
 * navigation parameters, builds Actividades with the selected item first and its ImgRelated items
 * after it, and sets the mode flags. Every change of Posicion calls itemSelect, which copies the
 * description and image data of that entry into the bound properties. Deleting asks for
 * confirmation, calls the delete service, shows the result, and then publishes a reload event and
 * navigates back with "Reload" set.
 */
using NorleTro.Events;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorleTro.ViewModels
{
    public class PhotoDetailPageViewModel : NorleTro.Controls.ViewModelBase
    {
        readonly IPageDialogService _dialogService;
        readonly IEventAggregator _ea;
        readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        private string _filePath;
        private bool _deletePhoto;

        private ActivityResource _selectedItem;
        private ObservableCollection<ActivityResource> _actividades;
        private bool _VisibleListDataImg;
        /// <summary>
        /// Zero-based index into Actividades for the entry currently shown; it is read by
        /// itemSelect.
        /// </summary>
        private int _pocision;
        private string _textoLabel;
        private List<ImagenContiene> _imgData;

        public DelegateCommand OnDeletePhotoCommand { get; set; }
        public DelegateCommand selectCommand { get; set; }
        public PhotoDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _ea = ea;
            _PopUpService = PopUpService;
            this.Actividades = new ObservableCollection<ActivityResource>();
            this.OnDeletePhotoCommand = new DelegateCommand(OnDeletePhoto);
            this.selectCommand = new DelegateCommand(itemSelect);



        }

        public ObservableCollection<ActivityResource> Actividades
        {
            get { return _actividades; }
            set { SetProperty(ref _actividades, value); }
        }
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

        public bool VisibleListDataImg
        {
            get { return _VisibleListDataImg; }
            set { SetProperty(ref _VisibleListDataImg, value); }
        }

        /// <summary>
        /// itemSelect runs on every assignment, even when the value is unchanged and SetProperty
        /// raises no notification, so assigning the current index still refreshes the detail
        /// properties.
        /// </summary>
        public int Posicion
        {
            get { return _pocision; }
            set 
            {
                 SetProperty(ref _pocision, value);
                 itemSelect();
            }
        }


        /// <summary>
        /// Controls whether deletion is offered; it is false when the selected photo has
        /// IdEstadoCalificacion 12 and true otherwise.
        /// </summary>
        public bool DeletePhoto
        {
            get
            {
                return _deletePhoto;
            }
            set
            {
                SetProperty(ref _deletePhoto, value);
            }
        }

        public string TextoLabel

        {
            get { return _textoLabel; }
            set { SetProperty(ref _textoLabel, value); }
        }

        public List<ImagenContiene> ImgData
        {
            get { return _imgData; }
            set { SetProperty(ref _imgData, value); }
        }

        public ActivityResource SelectedItem { get => _selectedItem; set => SetProperty(ref _selectedItem, value); }

        private bool _VisiblePoints;

        public bool VisiblePoints
        {
            get { return _VisiblePoints; }
            set { SetProperty(ref _VisiblePoints, value); }
        }

        private bool _IsReconocimiento;

        public bool IsReconocimiento
        {
            get { return _IsReconocimiento; }
            set { SetProperty(ref _IsReconocimiento, value); }
        }

        private bool _IsPhoto;

        public bool IsPhoto
        {
            get { return _IsPhoto; }
            set { SetProperty(ref _IsPhoto, value); }
        }


        private string _TextoType;
        public string TextoType
        {
            get { return _TextoType; }
            set { SetProperty(ref _TextoType, value); }
        }

        private string _descripcion;
        public string Descripcion
        {
            get { return _descripcion; }
            set { SetProperty(ref _descripcion, value); }
        }

        /// <summary>
        /// Copies Descripcion, DataImg.Results, VisibleListDataImg and DataImg.Type from the entry
        /// at Posicion into the bound properties; it assumes DataImg is set on each entry it
        /// reaches.
        /// </summary>
        private async void itemSelect()
        {
            var selectedItemIndex = Posicion;
            // Negative indexes and an empty or null collection are ignored, which leaves the
            // previous values in place.
            if (Posicion >= 0 && Actividades != null && Actividades.Count > 0)
            {
                this.TextoLabel = Actividades[Posicion].Descripcion;
                this.ImgData = Actividades[Posicion].DataImg.Results;
                this.VisibleListDataImg = Actividades[Posicion].VisibleListDataImg;
                this.TextoType = Actividades[Posicion].DataImg.Type;


            }
        }


        /// <summary>
        /// Nothing happens unless the user answers "Si"; the loading popup stays visible until the
        /// service call returns or throws.
        /// </summary>
        private async void OnDeletePhoto()
        {
            if (await _dialogService.DisplayAlertAsync(string.Empty, "¿Está seguro que desea eliminar esta foto?", "Si", "No"))
            {
                App.Instance.ShowPopupLoading(false);
                try
                {
                    // Deletion always targets SelectedItem, the photo passed in on navigation, not
                    // the entry currently shown through Posicion.
                    var responseWebService = await DataAccess.DataAccess.DeletePhoto(this.SelectedItem.IDImagen);

                    App.Instance.HidePopup();
                    DialogParameters p = new DialogParameters();
                    p.Add("Message", responseWebService.Mensaje);
                    p.Add("Button", "Aceptar");
                    // IDCodigo 0 is treated as success and gets the upload-success image; any
                    // other code shows the service message with the error image.
                    if (responseWebService.IDCodigo == 0)
                        p.Add("SVGImage", "SVGUploadSuccess.svg");
                    else
                        p.Add("SVGImage", "SVGError.svg");

                    // Both the success path and the error path close through the same callback, so
                    // the page navigates back whatever the outcome.
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", p, CloseDialogCallbackBackNavigatrionReload);
                }
                catch (Exception ex)
                {
                    App.Instance.HidePopup();
                    DialogParameters p = new DialogParameters();
                    p.Add("Message", ex.Message);
                    p.Add("Button", "Aceptar");
                    p.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", p, CloseDialogCallbackBackNavigatrionReload);
                }


            }

        }


        /// <summary>
        /// Publishes UpdateEvent with "reload" for any subscribers, then goes back with "Reload" =
        /// true so the previous page can also react through its navigation parameters.
        /// </summary>
        async void CloseDialogCallbackBackNavigatrionReload(IDialogResult dialogResult)
        {

            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Reload", true);

            this._ea.GetEvent<UpdateEvent>().Publish("reload");

            await _navigationService.GoBackAsync(parameters);



        }


        /// <summary>
        /// Expects "SelectedPhoto" and an int "TipoFoto" in the parameters; the hard cast means a
        /// missing or non-int "TipoFoto" throws.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {

            this.SelectedItem = (ActivityResource)parameters["SelectedPhoto"];
            var tipo = (int)parameters["TipoFoto"];

            // Type code 3 switches the page into recognition mode; any other code shows it as a
            // photo.
            if (tipo == 3)
            {
                this.IsReconocimiento = true;
                this.IsPhoto = false;
            }
            else
            {
                this.IsReconocimiento = false;
                this.IsPhoto = true;
            }


            if (this.SelectedItem != null)
            {
                this.DeletePhoto = !(this.SelectedItem.IdEstadoCalificacion == 12);
                this.FilePath = this.SelectedItem.URLImagen;
                this.Descripcion = this.SelectedItem.Descripcion;

                // The selected item is always entry 0, followed by its related items in their
                // original order.
                this.Actividades = new ObservableCollection<ActivityResource>();
                this.Actividades.Add(this.SelectedItem);




                if (this.SelectedItem.ImgRelated != null)
                {
                    foreach (ActivityResource actividad in this.SelectedItem.ImgRelated)
                    {
                        Actividades.Add(actividad);
                    }
                }



                // With several entries the dots are shown and Posicion is set to 1 and then to 0.
                // Example: with 3 entries, starting from 0, it goes 0 to 1 (notifies, loads entry
                // 1) and then 1 to 0 (notifies, loads entry 0), so bindings see a real change back
                // to the first entry.
                if (Actividades.Count > 1)
                {

                    Posicion = 1;
                    VisiblePoints = true;
                }
                else
                {
                    VisiblePoints = false;

                }


                // With a single entry Posicion may already be 0, so no change notification is
                // raised, but the setter still calls itemSelect and entry 0 is loaded.
                Posicion = 0;




            }
        }

    }
}
