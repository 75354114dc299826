/*
 * Loads the current account's missions and prepares them for display, with per-activity indicator
 * colors, status chips with counts, date sorting and status filtering. OnNavigatedTo or
 * GetParameterFromPageWithPushNotification call llamarparametros, which reads the title and an
 * optional mission id and then runs Inicializar. Inicializar fetches the missions, keeps the full
 * list in bckMisiones and shows it through MissionList. FiltrarTaped rebuilds MissionList from
 * bckMisiones, and the OrdenarMision setter re-sorts it. Loaded missions are also written to the
 * shared App.MissionsList. Tapping a mission passes it to MissionDetailPage unless its state is
 * 56.
 */
using Xamarin.Forms;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.Models;
using NorleTro.Models.Custom;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using NorleTro.Util;
using NorleTro.Views;
using NorleTro.DataAccess;
using Prism.Services.Dialogs;
using Microsoft.AppCenter.Crashes;
using NorleTro.Events;
using NorleTro.Services;

namespace NorleTro.ViewModels
{
    public class MissionsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Set in the constructor to the most recently constructed instance.
        /// </summary>
        public static MissionsPageViewModel Instance;

        #region constructor
        readonly INavigationService _navigationService;
        private IPageDialogService _dialogService;
        IEventAggregator _ea;
        /// <summary>
        /// Filled by llamarparametros from the "IdMision" parameter; when non-zero, Inicializar
        /// opens that mission's detail right after loading.
        /// </summary>
        private int idMisionNotificationPush;
        public MissionsPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService, IEventAggregator ea, IDialogService PopUpService)
        {
            // Stays false until Inicializar finishes its first pass.
            VisibleAfterLoad = false;
            _ea = ea;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            NavigateToCartCommand = new DelegateCommand(NavigateToCart);
            NavigateToAccountCommand = new DelegateCommand(NavigateToAccount);

            TapGestureRecognizerOrderMasReciente = new DelegateCommand(OrderMasReciente);
            TapGestureRecognizerOrderMenosReciente = new DelegateCommand(OrderMenosReciente);

            Instance = this;

            MissionList = new List<Mision>();
            // Construction empties the shared App.MissionsList until Inicializar fills it.
            App.MissionsList = new List<Mision>();
        }

        public DelegateCommand NavigateToCartCommand { get; set; }
        public DelegateCommand NavigateToAccountCommand { get; set; }

        public DelegateCommand TapGestureRecognizerOrderMasReciente { get; set; }
        public DelegateCommand TapGestureRecognizerOrderMenosReciente { get; set; }

        /// <summary>
        /// Setting OrdenarMision to 1 makes its setter sort oldest first and swap the order
        /// indicators; the analytics event is sent afterwards.
        /// </summary>
        private void OrderMenosReciente()
        {
            OrdenarMision = 1;
            GasCall.Track_Event("select_content", new Dictionary<string, string>
                {
                    {"kParameterContentType", "Misiones"},
                    {"ParameterTarget", "Misiones"},
                    {"ParameterLocation", "superior"},
                    { "ParameterType", "btn" },
                    { "ParameterText", "menos_reciente" },
                    {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                });
        }

        /// <summary>
        /// Setting OrdenarMision to 0 makes its setter sort newest first and restore the default
        /// indicators.
        /// </summary>
        private void OrderMasReciente()
        {
            OrdenarMision = 0;
            GasCall.Track_Event("select_content", new Dictionary<string, string>
                {
                    {"kParameterContentType", "Misiones"},
                    {"ParameterTarget", "Misiones"},
                    {"ParameterLocation", "superior"},
                    { "ParameterType", "btn" },
                    { "ParameterText", "mas_reciente" },
                    {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                });
        }
        #endregion

        #region Properties
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ObservableCollection<MissionsStatus> DataConteoMisiones
        {
            get => _dataConteoMisiones;
            set => SetProperty(ref _dataConteoMisiones, value);
        }

        public bool VisibleFramerOrderMasReciente
        {
            get { return _VisibleFramerOrderMasReciente; }
            set { SetProperty(ref _VisibleFramerOrderMasReciente, value); }
        }

        public bool VisibleFramerOrderMenosReciente
        {
            get { return _VisibleFramerOrderMenosReciente; }
            set { SetProperty(ref _VisibleFramerOrderMenosReciente, value); }
        }

        /// <summary>
        /// Both order labels start in the same gray resource color, read from the application
        /// resources when the view model is created.
        /// </summary>
        Color _ColorMasReciente = (Color)Application.Current.Resources["TextColorGray79"];
        public Color ColorMasReciente
        {
            get { return _ColorMasReciente; }
            set { SetProperty(ref _ColorMasReciente, value); }
        }

        Color _ColorMenosReciente = (Color)Application.Current.Resources["TextColorGray79"];
        public Color ColorMenosReciente
        {
            get { return _ColorMenosReciente; }
            set { SetProperty(ref _ColorMenosReciente, value); }
        }

        #region (Metodo para inicializar la lista de misiones)
        /// <summary>
        /// Async void, so callers do not await it. _procesando makes an overlapping call skip the
        /// fetch while one is pending; the skipped call still sets VisibleAfterLoad and hides the
        /// loading popup.
        /// </summary>
        public async void Inicializar()
        {

            App.Instance.ShowPopupLoading(false);

            try
            {
                if (!_procesando)
                {
                    _procesando = true;
                    // Requests all of the account's missions with activities and resources,
                    // passing -1 for both mission and state.
                    var Misiones = await DataAccess.DataAccess.GetMisionLeer(new GetMisionLeer() { IDCuenta = Settings.IdCuenta, IDMision = -1, incluirActividades = true, incluirRecursos = true, IDEstado = -1 });
                    // Sorted newest first by FechaInicioActividades, matching the default order
                    // indicator set further down.
                    MissionList = Misiones.lstMisionesApp.OrderByDescending(m => m.FechaInicioActividades).ToList();


                    // Only the first five activities get a visible flag and color. Example: a
                    // mission with 3 activities sets Actividad1 to Actividad3 with their colors,
                    // while Actividad4 and Actividad5 keep their defaults. Activities after the
                    // fifth match no case.
                    for (int i = 0; i < MissionList?.Count; i++)
                    {
                        for (int j = 0; j < MissionList[i].LstActividades?.Count; j++)
                        {
                            switch (j)
                            {
                                case 0:
                                    MissionList[i].Actividad1 = true;
                                    MissionList[i].ColorActividad1 = EstadoStyle(i, j, MissionList[i]);
                                    break;
                                case 1:
                                    MissionList[i].Actividad2 = true;
                                    MissionList[i].ColorActividad2 = EstadoStyle(i, j, MissionList[i]);
                                    break;
                                case 2:
                                    MissionList[i].Actividad3 = true;
                                    MissionList[i].ColorActividad3 = EstadoStyle(i, j, MissionList[i]);
                                    break;
                                case 3:
                                    MissionList[i].Actividad4 = true;
                                    MissionList[i].ColorActividad4 = EstadoStyle(i, j, MissionList[i]);
                                    break;
                                case 4:
                                    MissionList[i].Actividad5 = true;
                                    MissionList[i].ColorActividad5 = EstadoStyle(i, j, MissionList[i]);
                                    break;
                            }
                        }
                    }
                    // The backup is the same list object, but filtering copies it with ToList and
                    // sorting assigns new lists, so the backup keeps the newest-first order.
                    bckMisiones = MissionList;
                    DataConteoMisiones = new ObservableCollection<MissionsStatus>();
                    // The "Todas" chip always comes first, carries the total count and starts
                    // highlighted in PrimaryColor.
                    DataConteoMisiones.Add(
                            new MissionsStatus
                            {
                                Estado = "Todas",
                                Cantidad = MissionList.Count(),
                                ColorSelect = (Color)Application.Current.Resources["PrimaryColor"],
                            });
                    // Chip labels capitalize the first letter and lowercase the rest, so "ACTIVO"
                    // becomes "Activo". FiltrarTaped uppercases the label again to match missions.
                    // An empty Estado throws at a.Key[0].
                    var d = MissionList.GroupBy(a => a.Estado).Select(a => new MissionsStatus
                    {
                        Estado = char.ToUpper(a.Key[0]) + a.Key.Substring(1).ToLower(),
                        Cantidad = a.Count(),
                        ColorSelect = Color.White,
                    }).ToList();

                    // "Activo" and then "Inactivo" are moved right after "Todas"; any other states
                    // follow in the order GroupBy first meets them in the sorted list.
                    var misionActiva = d.Where(a => a.Estado == "Activo").FirstOrDefault();
                    var misionInactivo = d.Where(a => a.Estado == "Inactivo").FirstOrDefault();

                    if (misionActiva != null)
                    {
                        d.Remove(misionActiva);
                        DataConteoMisiones.Add(misionActiva);
                    }

                    if (misionInactivo != null)
                    {
                        d.Remove(misionInactivo);
                        DataConteoMisiones.Add(misionInactivo);
                    }


                    foreach (var item in d)
                    {
                        DataConteoMisiones.Add(item);
                    }
                    VisibleFramerOrderMasReciente = true;
                    VisibleFramerOrderMenosReciente = false;

                    App.MissionsList = MissionList;
                    // 150 per mission, e.g. 7 missions give 1050.
                    HeightList = 150 * MissionList.Count;
                    // N0 gives group separators and no decimals in the current culture, e.g. 12345
                    // shows as "12,345" under en-US.
                    TotalPuntosTotal = $"{App.CurrentUserAccount.Points.Saldo:N0}";
                    TotalTxt = "Total " + App.TipoPunto.ToLower();
                    TotalPuntosPorMisiones = $"{App.CurrentUserAccount.Points.TotalPuntosPorMisiones:N0}";
                    // Title comes from the "TitleMenu" parameter; if it was never set, ToLower
                    // throws and the catch shows the message popup.
                    this.Misiones = App.TipoPunto + " por " + Title.ToLower();

                    // The guard is released before the push-notification mission is opened.
                    _procesando = false;
                    App.Instance.HidePopup();

                    //Abrir directamente la mision del notification push

                    if (idMisionNotificationPush != 0)
                    {
                        // The detail opens only when the notified mission is among the loaded
                        // ones; otherwise nothing happens.
                        var mision = MissionList.FirstOrDefault(t => t.IdMision == idMisionNotificationPush);

                        if (mision != null)
                        {
                            ChangeMisionDetail(mision);
                        }
                    }
                }

                // Set even when the guard skipped the fetch.
                VisibleAfterLoad = true;

            }
            catch (Exception ex)
            {
                // Reports the error to App Center, then shows the exception text in the generic
                // popup and releases the guard so a later call can retry.
                Crashes.TrackError(ex, null);
                App.Instance.HidePopup();

                DialogParameters par = new DialogParameters();

                par.Add("Message", ex.Message);
                par.Add("Button", "Aceptar");
                par.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", par);
                _procesando = false;
            }
            // Runs on both paths, so the loading popup shown at the start is hidden whatever
            // happened.
            App.Instance.HidePopup();

        }
        #endregion

        #region (estilos de la misión)
        /// <summary>
        /// Maps an activity state code to a resource color, e.g. 57 gives AceptadaColor and 56
        /// gives NoDisponibleColor. Unknown codes get WaterMarkColor. j must be a valid index into
        /// LstActividades.
        /// </summary>
        public static Color EstadoStyle(int i, int j, Mision TmpUserMissions)
        {
            Color tmp = (Color)Application.Current.Resources["WaterMarkColor"];
            switch (TmpUserMissions.LstActividades[j].CuentaActividadIdEstado)
            {
                case 57://Aceptada
                    tmp = (Color)Application.Current.Resources["AceptadaColor"];
                    break;
                case 59://En validación
                    tmp = (Color)Application.Current.Resources["EnValidacionColor"];
                    break;
                case 55://En proceso
                    tmp = (Color)Application.Current.Resources["ProcesoColor"];
                    break;
                case 58://Rechazado
                    tmp = (Color)Application.Current.Resources["RechazadaColor"];
                    break;
                case 56://No disponible
                    tmp = (Color)Application.Current.Resources["NoDisponibleColor"];
                    break;
                default:
                    tmp = (Color)Application.Current.Resources["WaterMarkColor"];
                    break;
            }

            return tmp;
        }
        #endregion (estilos de la misión)

        #region Popup metodos auxiliares
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }
        /// <summary>
        /// Closing a dialog with this callback navigates back one page.
        /// </summary>
        private void CloseDialogCallback1(IDialogResult dialogResult)
        {
            _ = _navigationService.GoBackAsync();
        }

        #endregion

        /// <summary>
        /// The view_cart event is sent only when a cart exists, but the cart page opens either way.
        /// </summary>
        private void NavigateToCart()
        {
            if (App.Cart != null)
            {
                GasCall.Track_Event("view_cart", new Dictionary<string, string>
                    {
                        {"kParameterCurrency", "pay_service"},
                        {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()},
                        {"ParameterLocation", "upper"},
                        {"kParameterItems", App.Cart.Total().ToString()}
                    });
            }
            _ = _navigationService.NavigateAsync("ShoppingCartPage");
        }

        private void NavigateToAccount()
        {
            _ = _navigationService.NavigateAsync("MyAccountPage");
        }

        private string _totalPuntosTotal;
        public string TotalPuntosTotal
        {
            get => _totalPuntosTotal;
            set => SetProperty(ref _totalPuntosTotal, value);
        }

        private int _ordenarFiltro;
        /// <summary>
        /// 0 sorts newest first and any other value sorts oldest first. The sort runs even when the
        /// value is unchanged, which FiltrarTaped relies on to re-sort a freshly filtered list.
        /// Each branch assigns a new list, so MissionList raises its change notification.
        /// </summary>
        public int OrdenarMision
        {
            get => _ordenarFiltro;
            set
            {
                SetProperty(ref _ordenarFiltro, value);
                if (value == 0)
                {
                    MissionList = MissionList.OrderByDescending(m => m.FechaInicioActividades).ToList();
                    VisibleFramerOrderMasReciente = true;
                    VisibleFramerOrderMenosReciente = false;
                }
                else
                {
                    VisibleFramerOrderMasReciente = false;
                    VisibleFramerOrderMenosReciente = true;
                    MissionList = MissionList.OrderBy(m => m.FechaInicioActividades).ToList();
                }
            }
        }

        private string _totalPuntosPorMisiones;
        public string TotalPuntosPorMisiones
        {
            get => _totalPuntosPorMisiones;
            set => SetProperty(ref _totalPuntosPorMisiones, value);
        }

        public List<Mision> _missionList;
        public List<Mision> MissionList
        {
            get => _missionList;
            set => SetProperty(ref _missionList, value);
        }

        private Mision _lastTappedItem;
        private bool _procesando;
        private readonly IDialogService _PopUpService;
        private bool _VisibleFramerOrderMasReciente;
        private bool _VisibleFramerOrderMenosReciente;
        private string _title;
        private bool _VisibleAfterLoad;
        private ObservableCollection<MissionsStatus> _dataConteoMisiones = new ObservableCollection<MissionsStatus>();
        private int _heightList;
        private string _TotalTxt;
        /// <summary>
        /// Full, unfiltered result of the last load; filters always start from it.
        /// </summary>
        private List<Mision> bckMisiones = new List<Mision>();
        private string _Misiones;

        public bool VisibleAfterLoad
        {
            get => _VisibleAfterLoad;
            set => SetProperty(ref _VisibleAfterLoad, value);
        }
        public int HeightList
        {
            get { return _heightList; }
            set { SetProperty(ref _heightList, value); }
        }
        public string TotalTxt
        {
            get { return _TotalTxt; }
            set { SetProperty(ref _TotalTxt, value); }
        }
        public string Misiones
        {
            get { return _Misiones; }
            set { SetProperty(ref _Misiones, value); }
        }

        #endregion

        #region commands
        public DelegateCommand ItemTappedCommand { get; set; }

        public void OnItemTapped(Mision LastTappedItem)
        {
            ChangeMisionDetail(LastTappedItem);
        }

        /// <summary>
        /// A mission in state 56 only shows an alert. Otherwise it is passed under the "Mission"
        /// key that MissionDetailPageViewModel.OnNavigatedTo reads, after an analytics event; a
        /// null Nombre throws before the navigation.
        /// </summary>
        public void ChangeMisionDetail(Mision LastTappedItem)
        {
            if (LastTappedItem.IdEstado == 56)
            {
                CallAlert.CallAlertDefault("Actividad no disponible.", CloseDialogCallback, _PopUpService, "SVGError.svg", "Aceptar");
            }
            else
            {
                NavigationParameters parameters = new NavigationParameters();

                parameters.Add("Mission", LastTappedItem);

                GasCall.Track_Event("select_content", new Dictionary<string, string>
                    {
                        {"kParameterContentType", "Misiones"},
                        {"ParameterTarget", "misiones"},
                        {"ParameterLocation", "general"},
                        { "ParameterType", "btn" },
                        { "ParameterText", LastTappedItem.Nombre.ToString() },
                        {"kParameterItemID", LastTappedItem.IdMision.ToString()},
                        {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                    });

                _ = _navigationService.NavigateAsync("MissionDetailPage", parameters);
            }
        }

        /// <summary>
        /// Refetches only the mission currently open in the detail page and replaces
        /// App.MissionsList with the result; MissionList and bckMisiones are left as they were. If
        /// no detail view model or mission exists yet, the resulting exception ends in the error
        /// popup.
        /// </summary>
        private async void Reload(string obj)
        {
            try
            {
                // Until the await completes, readers of App.MissionsList see an empty list.
                App.MissionsList = new List<Mision>();
                App.MissionsList = (await DataAccess.DataAccess.GetMisionLeer(new GetMisionLeer()
                {
                    IDCuenta = Settings.IdCuenta,
                    IDEstado = -1,
                    IDMision = MissionDetailPageViewModel.Instance.CurrentMission.IdMision,
                    incluirActividades = true,
                    incluirRecursos = true
                })).lstMisionesApp;
            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();

                DialogParameters par = new DialogParameters();

                par.Add("Message", ex.Message);
                par.Add("Button", "Aceptar");
                par.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", par);
            }
        }

        /// <summary>
        /// Every navigation to this page, including a return from the detail page, reruns
        /// llamarparametros and so reloads the whole list.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            llamarparametros(parameters);
        }

        /// <summary>
        /// The chips are copied, the collection is cleared, recolored and re-added, so the bound
        /// collection raises change notifications after the highlight moves to the tapped chip.
        /// </summary>
        public void FiltrarTaped(MissionsStatus filtro)
        {
            MissionsStatus[] ConterosActuales = DataConteoMisiones.ToArray();
            DataConteoMisiones.Clear();

            GasCall.Track_Event("select_content", new Dictionary<string, string>
                        {
                            {"kParameterContentType", "Misiones"},
                            {"ParameterTarget", "misiones"},
                            {"ParameterLocation", "superior"},
                            { "ParameterType", "btn" },
                            { "ParameterText", filtro.Estado.ToString().ToLower() },
                            {"kParameterAccount", App.CurrentAccount.IDCuenta.ToString()}
                        });

            foreach (MissionsStatus CostRmv in ConterosActuales)
            {
                // Null entries are skipped when recoloring but are still added back at the end.
                if (CostRmv != null)
                    if (CostRmv.Estado == filtro.Estado)
                    {
                        CostRmv.ColorSelect = (Color)Application.Current.Resources["PrimaryColor"];
                    }
                    else
                    {
                        CostRmv.ColorSelect = Color.White;
                    }
            }

            // "Todas" shows a copy of the full backup. Other labels are matched in upper case,
            // e.g. "Activo" keeps missions whose Estado is "ACTIVO".
            if (filtro.Estado == "Todas")
            {
                MissionList = bckMisiones.ToList();
            }
            else
            {
                var Misiones = bckMisiones.Where(a => a.Estado == filtro.Estado.ToUpper()).ToList();

                MissionList = Misiones;
            }
            // The backup is newest first; the order the indicator shows is applied again.
            OrdenarMision = VisibleFramerOrderMenosReciente ? 1 : 0;

            foreach (MissionsStatus itemMisiones in ConterosActuales)
            {
                DataConteoMisiones.Add(itemMisiones);
            }
        }

        public void GetParameterFromPageWithPushNotification(INavigationParameters parameters)
        {
            llamarparametros(parameters);
        }

        /// <summary>
        /// Title changes only when "TitleMenu" is present. The optional "IdMision" is read into the
        /// push field, and a full load always follows.
        /// </summary>
        public void llamarparametros(INavigationParameters parameters)
        {
            if (parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }

            parameters.TryGetValue("IdMision", out idMisionNotificationPush);

            Inicializar();
        }

        #endregion
    }
}
