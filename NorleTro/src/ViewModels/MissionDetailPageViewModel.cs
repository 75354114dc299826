/*
 * Shows the activities of one mission and routes a tapped activity to the page that handles it.
 * OnNavigatedTo takes the mission from the "Mission" navigation parameter and fills
 * CurrentMission, Misiones and HeightList for the view. OnItemTapped either logs an analytics
 * event and navigates, or shows a popup when the activity is blocked. The static Instance lets
 * MissionsPageViewModel read the mission shown here.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.Events;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Services;
using NorleTro.Util;
using System;
using System.Collections.Generic;
using NorleTro.DataAccess;
using NorleTro.Models.Rest;
using NorleTro.Views;

namespace NorleTro.ViewModels
{
    public class MissionDetailPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        /// <summary>
        /// Points at the most recently constructed instance and stays null until one is built;
        /// MissionsPageViewModel.Reload reads CurrentMission through it.
        /// </summary>
        public static MissionDetailPageViewModel Instance;
        private readonly IPageDialogService _dialogService;
        private readonly IDialogService _PopUpService;
        private readonly INavigationService _navigationService;
        IEventAggregator _ea;

        #region constructor
        public MissionDetailPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            try
            {
                Instance = this;
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                _ea = ea;
                // Reload is subscribed to UpdateEvent, but its body is empty, so a published
                // update changes nothing on this page.
                _ea.GetEvent<UpdateEvent>().Subscribe(Reload);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Properties
        public string Title { get; set; } = "Detalle de la misión";

        Mision _currentMission;
        public Mision CurrentMission
        {
            get { return _currentMission; }
            set { SetProperty(ref _currentMission, value); }
        }

        /// <summary>
        /// Height for the activity list, set to 150 per activity in OnNavigatedTo.
        /// </summary>
        private int _heightList;
        public int HeightList
        {
            get => _heightList;
            set => SetProperty(ref _heightList, value);
        }

        public DelegateCommand ItemTappedCommand { get; set; }

        #endregion

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }


        /// <summary>
        /// The mission's activity list as bound by the view; it holds the same list object as
        /// CurrentMission.LstActividades.
        /// </summary>
        private List<MissionActivity> _Misiones = new List<MissionActivity>();
        public List<MissionActivity> Misiones
        {
            get { return _Misiones; }
            set { SetProperty(ref _Misiones, value); }
        }


        private MissionActivity _lastTappedItem;

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // When the "Mission" key is absent or null, the page keeps its previous values.
                if (parameters["Mission"] != null)
                {
                    CurrentMission = (Mision)parameters["Mission"];
                    // Example: a mission with 4 activities gives 600. If LstActividades is null,
                    // this line throws after CurrentMission is already set, and the exception is
                    // only written to the console.
                    HeightList = 150 * CurrentMission.LstActividades.Count;
                    Misiones = CurrentMission.LstActividades;
                }
            }
            catch (Exception e)
            {

                Console.WriteLine(e);
            }

        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// State 56 is the code that EstadoStyle in MissionsPageViewModel labels "No disponible";
        /// every other state may open the activity.
        /// </summary>
        public void OnItemTapped(MissionActivity missionActivity)
        {
            try
            {
                if (missionActivity.CuentaActividadIdEstado != 56)
                {
                    // The event is built before navigating, so a null Nombre or Descripcion throws
                    // here and the catch below skips the navigation.
                    GasCall.Track_Event("select_content", new Dictionary<string, string>
                        {
                            {"kParameterContentType", "Actividad de la misión."},
                            {"ParameterTarget", "actividad_mision"},
                            {"ParameterLocation", "general"},
                            { "ParameterType", "btn" },
                            { "ParameterText", missionActivity.Nombre.ToString() + " | " + missionActivity.Descripcion.ToString()},
                            { "kParameterItemID", string.Format("Mision: {0} - IDActividad {1} - TipoMision {2}", missionActivity.IdMision, missionActivity.IdActividad, missionActivity.IdTipoMision) },
                            {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                        });


                    NavigationParameters parametersPage = new NavigationParameters();

                    parametersPage.Add("MissionActivity", missionActivity);
                        // Mission type 2 opens the quiz page and any other type opens the generic
                        // activity page; both read the activity from the "MissionActivity" key.
                        if (missionActivity.IdTipoMision == 2)
                            _ = _navigationService.NavigateAsync("QuizActivityPage", parametersPage);
                        else
                            _ = _navigationService.NavigateAsync("MissionActivityPage", parametersPage);
                }
                else
                {
                    DialogParameters par = new DialogParameters();

                    par.Add("Message", "Debes completar las actividades anteriores para poder continuar.");
                    par.Add("Button", "Aceptar");
                    par.Add("SVGImage", "SVGError.svg");

                    // The callback does nothing, so closing the popup leaves the user on this
                    // page.
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", par, this.CloseDialogCallback);
                }

            }
            catch (Exception)
            {

            }
        }

        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }


        private void Reload(string obj)
        {
        }

    }
}
