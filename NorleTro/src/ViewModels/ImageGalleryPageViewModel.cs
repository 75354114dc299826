/*
 * Backs the photo gallery for a mission activity. It loads the photos already uploaded for the
 * activity, opens a tapped photo in a detail page, and sends the user to the capture page while
 * the photo count is below the activity's limit. Arriving with a MissionActivity navigation
 * parameter starts the load, and the selected activity and the gallery list are the state the
 * commands share.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace NorleTro.ViewModels
{
    public class ImageGalleryPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        private MissionActivity _currentMissionActivity;
        private List<ActivityResource> _gallery;
        private ActivityResource _lastTappedItem;

        public ImageGalleryPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            // Starts with an empty resource so the tap command does not read null before the view
            // sets a selection.
            LastTappedItem = new ActivityResource();
            GotoTakePhotoCommand = new DelegateCommand(GotoTakePhoto);
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
        }

        public List<ActivityResource> Gallery
        {
            get => _gallery;
            set => SetProperty(ref _gallery, value);
        }

        public ActivityResource LastTappedItem
        {
            get => _lastTappedItem;
            set => SetProperty(ref _lastTappedItem, value);
        }

        public MissionActivity CurrentMissionActivity
        {
            get => _currentMissionActivity;
            set => SetProperty(ref _currentMissionActivity, value);
        }
        public DelegateCommand GotoTakePhotoCommand { get; set; }
        public DelegateCommand ItemTappedCommand { get; set; }

        /// <summary>
        /// Capture is allowed only while Gallery.Count is below NoMaxEventosPermitidos. With a
        /// limit of 3, two photos allow it and three show the limit popup. This needs OnNavigatedTo
        /// to have set both the activity and the gallery, and the activity is passed on to
        /// TakePhotoPage.
        /// </summary>
        private async void GotoTakePhoto()
        {
            if (Gallery.Count() < CurrentMissionActivity.NoMaxEventosPermitidos)
            {
                var parameter = new NavigationParameters
                {
                    {
                        "MissionActivity",
                        CurrentMissionActivity
                    },
                };

                await _navigationService.NavigateAsync(AppPages.TakePhotoPage.ToString(), parameter);
            }
            else
            {
                var parametersAfiliado = new DialogParameters();
                parametersAfiliado.Add("Message", "Ya subiste el límite de fotos permitidas para participar");
                parametersAfiliado.Add("Button", "Aceptar");
                parametersAfiliado.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parametersAfiliado, CloseDialogCallback);
            }

        }
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }
        /// <summary>
        /// Opens PhotoDetailPage with the last tapped resource, which the view binds into
        /// LastTappedItem.
        /// </summary>
        private async void OnItemTapped()
        {
            var parameter = new NavigationParameters
                {
                    { "SelectedPhoto", LastTappedItem },
                };

            await _navigationService.NavigateAsync(AppPages.PhotoDetailPage.ToString(), parameter);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // A MissionActivity parameter means a fresh load. Without one, an optional "Reload"
            // flag is read and treated as false when absent.
            if ((MissionActivity)parameters["MissionActivity"] != null)
            {
                CurrentMissionActivity = (MissionActivity)parameters["MissionActivity"];
                Gallery = new List<ActivityResource>();
                // The load runs on the UI thread without blocking it. Gallery starts empty so the
                // limit check works before the results arrive.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    App.Instance.ShowPopupLoading(false);
                    try
                    {
                        // The request is filtered by the stored account and by the activity's
                        // mission and activity ids.
                        var actividadesRecursosLeerResponse = await DataAccess.DataAccess.ActividadesRecursosLeer(new GetRecActividad
                        {
                            IDCuenta = Settings.IdCuenta,
                            IDMision = CurrentMissionActivity.IdMision,
                            IDActividad = CurrentMissionActivity.IdActividad,
                            IDActividadRow = -1,
                            IDRecursoRow = -1,
                            IDTipoRecurso = 1,
                            IDMedio = -1
                        });

                        // If the load fails, Gallery keeps the empty list and the error is
                        // discarded; the finally block hides the popup in both cases.
                        Gallery = actividadesRecursosLeerResponse;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        App.Instance.HidePopup();
                    }
                });
            }
            else
            {
                bool reload = parameters["Reload"] is bool reloadValue && reloadValue;
                if (reload)
                {
                    App.Instance.ShowPopupLoading(false);
                    App.Instance.HidePopup();
                }
            }
        }
    }

}
