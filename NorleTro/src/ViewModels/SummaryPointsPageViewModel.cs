/*
 * Backs the points summary page: a view model whose constructor starts a background load of the
 * current account, fills the header texts and the expiry label, and then starts a second task that
 * fetches the account's transaction history. GetTransactionsData formats every history entry,
 * splits the entries by IdTransactionType into three tab lists, cuts the current page of each list
 * and sets list heights from the row counts. The tap, tab and paging commands exist only after
 * that load and share one set of state: the three IsSelect flags, one page index per tab and the
 * totals from the last fetch. Next and back move only the selected tab's page index and then call
 * GetTransactionsData again, which downloads the whole history and re-slices it. The static
 * Instance field exposes the latest constructed instance to other code.
 */
using DLToolkit.Forms.Controls;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Services;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Derives from Prism's BindableBase, so every property setter below goes through SetProperty,
    /// which stores the value and raises PropertyChanged only when the new value differs from the
    /// old one.
    /// </summary>
    public class SummaryPointsPageViewModel : BindableBase
    {
        FlowObservableCollection<object> _items;

        /// <summary>
        /// In this class only ReloadDataProof assigns this property, and it replaces the whole
        /// collection rather than adding to it.
        /// </summary>
        public FlowObservableCollection<object> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Holds the most recently constructed instance, which the constructor assigns.
        /// </summary>
        public static SummaryPointsPageViewModel Instance;

        /// <summary>
        /// The styles and colours are read from the application resources when the view model is
        /// constructed, and a missing key throws at that point.
        /// </summary>
        Style _EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];
        public Style EstiloButtonDisponible { get { return _EstiloButtonDisponible; } set { SetProperty(ref _EstiloButtonDisponible, value); } }

        Style _EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];
        public Style EstiloButtonAVencer { get { return _EstiloButtonAVencer; } set { SetProperty(ref _EstiloButtonAVencer, value); } }

        Style _EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];
        public Style EstiloLabelDisponible { get { return _EstiloLabelDisponible; } set { SetProperty(ref _EstiloLabelDisponible, value); } }

        Style _EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];
        public Style EstiloLabelAVencer { get { return _EstiloLabelAVencer; } set { SetProperty(ref _EstiloLabelAVencer, value); } }

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Both columns start at the same 5-star weight, so they split the row's width equally
        /// until a setter changes one of them.
        /// </summary>
        private GridLength _puntosDisponiblesColumn = new GridLength(5, GridUnitType.Star);
        private GridLength _puntosVencerColumn = new GridLength(5, GridUnitType.Star);
        /// <summary>
        /// These start values are exposed as PuntosDisponiblesHeigth and PuntosVencerHeigth, and no
        /// method in this class changes them.
        /// </summary>
        private int _puntosDisponiblesHeigth = 30;
        private int _puntosVencerHeigth = 25;

        private string _puntos;
        private string _puntosAVencer;
        /// <summary>
        /// OnBlueTapped replaces this with the account's point type followed by " disponibles", and
        /// OnRedTapped replaces it with the expiry date.
        /// </summary>
        private string _labelPuntos = "disponibles";
        /// <summary>
        /// Page size shared by every tab and by the next and back checks.
        /// </summary>
        private int _totalItemsPage = 10;
        /// <summary>
        /// After GetTransactionsData runs, the transactions list and the total list below hold the
        /// same List instance. These are plain List objects that raise no collection events, so a
        /// view sees new rows only when a new list is assigned through a property setter.
        /// </summary>
        private List<TransactionsAccountEntity> _pointsAccountTransactionsList;
        private List<TransactionsAccountEntity> _pointsAccountFacturasList;
        private List<TransactionsAccountEntity> _pointsAccountMisionsList;
        private List<TransactionsAccountEntity> _pointsAccountTransactionsTotalList;
        /// <summary>
        /// These start values match the state that ChangeTab(0) sets, so the page opens with the
        /// transactions tab marked before any tab is tapped.
        /// </summary>
        private Color _puntosColor = (Color)Application.Current.Resources["LetraNegra"];
        private Color _barraColorTransacciones = (Color)Application.Current.Resources["LetraNegra"];
        private Color _barraColorFacturas = Color.FromHex("#CCCCCC");
        private Color _barraColorMisiones = Color.FromHex("#CCCCCC");
        /// <summary>
        /// Exactly one of the three IsSelect flags is meant to be true. The next and back checks
        /// and the paging methods read these flags to decide which tab's page index to move.
        /// </summary>
        private bool _isPuntosDisponibles = true;
        private bool _isSelectTransacciones = true;
        private bool _isSelectFacturas = false;
        private bool _isSelectMisiones = false;
        /// <summary>
        /// Stays null until the constructor's background load assigns it. Until then OnRedTapped
        /// fails and falls into its error popup.
        /// </summary>
        private PuntosVencimiento _puntosVencimiento;
        private bool _isVisibleGrafica = true;
        private bool _isVisibleCarousel = true;
        private string _totalPintsTransactions;
        private string _totalPintsFacturas;
        private string _totalPintsMisions;
        private string _userFullName;
        private string _accountId;
        private string _labelPuntosAVencer = "a vencer el";
        /// <summary>
        /// Holds the first history response that has at least one entry. GetTransactionsData checks
        /// it but builds each page from the latest fetch.
        /// </summary>
        private ResultPointsAccount resultPointsAccount;
        /// <summary>
        /// The constructor's load sets this to true, and it goes back to false only when
        /// LoadMoreAsync finishes.
        /// </summary>
        private bool _isLoadingInfinite = false;
        private int _totalRecords;
        private string _tituloGrafica = string.Empty;

        public bool IsLoadingInfinite
        {
            get { return _isLoadingInfinite; }
            set { SetProperty(ref _isLoadingInfinite, value); }
        }
        /// <summary>
        /// The zero-based page index is kept separately for each tab, so switching tabs keeps each
        /// tab's position.
        /// </summary>
        private int _currentTransactionPage = 0;
        private int _currentMissionPage = 0;
        private int _currentFacturaPage = 0;
        private bool _isOnlyDisponible = true;
        /// <summary>
        /// These totals are set by GetTransactionsData and stay 0 until the first fetch completes,
        /// so ValidarsihaymasdatosSiguiente returns false until then.
        /// </summary>
        private int _totalTransactions;
        private int _totalMisions;
        private int _totalFacturas;

        /// <summary>
        /// Each size field holds the row count of a list, capped at ten rows, times 60. Zero rows
        /// give 0.
        /// </summary>
        private int _sizePointsMisionsList;
        public int TotalRecords
        {
            get { return _totalRecords; }
            set { SetProperty(ref _totalRecords, value); }
        }

        public int SizePointsMisionsList
        {
            get { return _sizePointsMisionsList; }
            set { SetProperty(ref _sizePointsMisionsList, value); }
        }

        int _sizePointsFacturasList;
        public int SizePointsFacturasList
        {
            get { return _sizePointsFacturasList; }
            set { SetProperty(ref _sizePointsFacturasList, value); }
        }

        int _sizePointsTransactionsList;
        public int SizePointsTransactionsList
        {
            get { return _sizePointsTransactionsList; }
            set { SetProperty(ref _sizePointsTransactionsList, value); }
        }

        /// <summary>
        /// Blanks the chart title. It stays blank until the constructor's load, which sets "Resumen
        /// de mis " plus the lower-cased point type, runs again.
        /// </summary>
        public void EmptyTitle()
        {
            this.TituloGrafica = "";
        }

        string _tipoPunto;
        public string TipoPunto
        {
            get { return _tipoPunto; }
            set { SetProperty(ref _tipoPunto, value); }
        }
        string _tittlePage;
        public string TittlePage
        {
            get { return _tittlePage; }
            set { SetProperty(ref _tittlePage, value); }
        }
        string _tustittlePage;
        public string TusTittlePage
        {
            get { return _tustittlePage; }
            set { SetProperty(ref _tustittlePage, value); }
        }

        string _LblMarcaPuntos;
        public string LblMarcaPuntos
        {
            get { return _LblMarcaPuntos; }
            set { SetProperty(ref _LblMarcaPuntos, value); }
        }
        private readonly IDialogService _PopUpService;

        /// <summary>
        /// Registers this object as Instance before doing anything else, then builds the three
        /// titles from App.TipoPunto. If TipoPunto were "puntos", TittlePage would be "Mis puntos"
        /// and TusTittlePage "Tus puntos ganados". The titles are fixed here and do not follow
        /// later changes to App.TipoPunto.
        /// </summary>
        public SummaryPointsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            Instance = this;
            _navigationService = navigationService;
            _dialogService = dialogService;
            TipoPunto = App.TipoPunto;
            TittlePage = "Mis " + TipoPunto;
            TusTittlePage = "Tus " + TipoPunto + " ganados";
            LblMarcaPuntos = "Las marcas que más te dan " + TipoPunto;
            _PopUpService = PopUpService;
            // Loads the account on a background task so the constructor returns at once. The try,
            // catch and finally live inside the lambda, so the loading popup is hidden only after
            // the awaits in here finish.
            var LoadDataSummaryPointsPageTask = new Task(async () =>
            {
                try
                {
                    // The loading popup opens before any await. The finally block hides it whether
                    // the load succeeds or throws.
                    App.Instance.ShowPopupLoading(false);

                    // The user account is fetched only when App.CurrentUserAccount is empty. The
                    // result is stored there, so later instances of this view model reuse it
                    // without another request.
                    if (App.CurrentUserAccount == null)
                    {
                        App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                    }
                    // The user's name comes from the fetched user account, but AccountId and the
                    // balances below come from App.CurrentAccount, which this method reads and
                    // never loads. If that object is null, the next line throws and the error
                    // popup is shown.
                    UserFullName = App.CurrentUserAccount.User.Name;
                    AccountId = App.CurrentAccount.Uuid;
                    List<string> NameSplit = App.CurrentUserAccount.User.Name.Split(' ').ToList();

                    // The point type is lower-cased, so a type of "Puntos" would give "Resumen de
                    // mis puntos".
                    this.TituloGrafica = "Resumen de mis " + App.TipoPunto.ToLower();

                    // With no expiry entries a default PuntosVencimiento is used, so the label
                    // below shows that object's default FechaCorte and PuntosAVencer shows its
                    // default value.
                    this.PuntosVencimiento = App.CurrentAccount.lstPuntosVencimiento.Any() ? App.CurrentAccount.lstPuntosVencimiento.FirstOrDefault() : new PuntosVencimiento();
                    // Month names come from the Spanish culture regardless of the device culture.
                    this.LabelPuntosAVencer = "Vencen el " + this.PuntosVencimiento.FechaCorte.Day.ToString() + " de " + this.PuntosVencimiento.FechaCorte.ToString("MMMM", System.Globalization.CultureInfo.CreateSpecificCulture("es")) + " de " + this.PuntosVencimiento.FechaCorte.Year.ToString();
                    // The cast to int drops any fraction before "N0" adds group separators, so
                    // 1234.9 becomes "1,234" under a comma-grouping culture.
                    this.Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");
                    // The same truncation and grouping are used for the expiring points. With the
                    // default PuntosVencimiento this shows the default value of PuntosVencen.
                    this.PuntosAVencer = ((int)PuntosVencimiento.PuntosVencen).ToString("N0");
                    // Marks the infinite list as loading. Only LoadMoreAsync turns this off again.
                    this.IsLoadingInfinite = true;
                    // GetTransactionsData is async void and is not awaited. The lists fill in
                    // later, and any failure in it is caught inside it and never reaches this
                    // catch.
                    Task GetTransactionMoreLoad = new Task(async () =>
                    {
                        GetTransactionsData();
                    });
                    GetTransactionMoreLoad.Start();

                    // The commands are created only after the account data above has loaded. Until
                    // then, and always if an earlier step throws, the bound buttons have null
                    // commands.
                    OnTappedBlueCommand = new DelegateCommand(OnBlueTapped);
                    OnTappedRedCommand = new DelegateCommand(OnRedTapped);
                    OnTappedTabsTransacciones = new DelegateCommand(TabsTransacciones);
                    OnTappedTabsFacturas = new DelegateCommand(TabsFacturas);
                    OnTappedTabMisiones = new DelegateCommand(TabMisiones);
                    LoadingCommand = new DelegateCommand<object>(LoadingAsync);
                    LoadingNextCommand = new DelegateCommand(LoadingNextAsync);
                    LoadingBackCommand = new DelegateCommand(LoadingBackAsync);
                    // An empty property name tells the bindings that every property has changed.
                    // This matters because the command properties above are auto-properties that
                    // raise no notification of their own, so without this call the buttons would
                    // keep the null commands they had at construction.
                    OnPropertyChanged(string.Empty);
                }
                catch (Exception)
                {
                    // Builds the generic error popup, using the Message, Button and SVGImage keys
                    // that the "PopUp_MensajeGenerico" dialog reads. CloseDialogCallback does
                    // nothing when it closes.
                    DialogParameters popupConEstiloParametros = new DialogParameters();
                    popupConEstiloParametros.Add("Message", App.AppErrorMessage);
                    popupConEstiloParametros.Add("Button", "Aceptar");
                    popupConEstiloParametros.Add("SVGImage", "SVGError.svg");
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupConEstiloParametros, CloseDialogCallback);
                }
                finally
                {
                    App.Instance.HidePopup();
                }

            });
            // The async lambda is taken as an Action, so the Task counts as finished at the
            // lambda's first await. Start returns at once, and nothing can await the real end of
            // the load through this Task.
            LoadDataSummaryPointsPageTask.Start();
        }

        /// <summary>
        /// Downloads the whole history on every call, including each next or back, and builds all
        /// three tab pages from it using the current page index of each tab. It is async void, so
        /// callers continue before the data arrives. Any exception is swallowed, which leaves the
        /// lists, totals and heights as the last successful call set them.
        /// </summary>
        private async void GetTransactionsData()
        {
            try
            {
                // No paging parameters go to the service. The page slicing below happens in memory
                // on the full response.
                ResultPointsAccount result = await DataAccess.DataAccess.GetCuentaTransacionTipoAsync(Settings.IdCuenta);
                // resultPointsAccount is set only when nothing usable is stored yet. Later calls
                // leave the first non-empty result in place.
                if (resultPointsAccount == null || resultPointsAccount.Data?.TransactionsAccounts == null || resultPointsAccount.Data.TransactionsAccounts.Count == 0)
                {
                    resultPointsAccount = result;
                }

                // aux walks the list in step with the foreach, and the entries are changed through
                // the index. The loop only changes the entries and never adds or removes any, so
                // the enumeration stays valid.
                int aux = 0;
                foreach (var item in result.Data.TransactionsAccounts)
                {
                    // Shows the sign and the value with a space between them. 150 becomes "+ 150"
                    // and -20 becomes " -20".
                    result.Data.TransactionsAccounts[aux].PointsDesc = (result.Data.TransactionsAccounts[aux].Points >= 0 ? "+" : "") + " " + result.Data.TransactionsAccounts[aux].Points.ToString();

                    // One colour is used for zero or positive points and another for negative
                    // points. Zero counts as positive here, just as it gets the "+" sign above.
                    result.Data.TransactionsAccounts[aux].ColorPoints = result.Data.TransactionsAccounts[aux].Points >= 0 ? Color.FromHex("#1B0C3F") : Color.FromHex("#ED1B2F");
                    // A cutoff year before 1900 is treated as having no date and shows a blank.
                    if (result.Data.TransactionsAccounts[aux].CutoffDate.Year < 1900)
                    {
                        result.Data.TransactionsAccounts[aux].RegistrationDateDesc = "";
                    }
                    else
                    {
                        // Builds the day, the first three letters of the Spanish month name and
                        // the last two digits of the year.
                        result.Data.TransactionsAccounts[aux].RegistrationDateDesc = result.Data.TransactionsAccounts[aux].CutoffDate.Day.ToString() + " " + result.Data.TransactionsAccounts[aux].CutoffDate.ToString("MMMM", System.Globalization.CultureInfo.CreateSpecificCulture("es")).Substring(0, 3) + " " + result.Data.TransactionsAccounts[aux].CutoffDate.Year.ToString().Substring(2);
                    }
                    aux++;
                }

                // These three lists are filtered by IdTransactionType. Entries of any other type
                // appear only in the unfiltered list used for the transactions page.
                var pointsAlerts = result.Data.TransactionsAccounts.Where(l => l.IdTransactionType == 4).ToList();
                var pointsFacturas = result.Data.TransactionsAccounts.Where(l => l.IdTransactionType == 1).ToList();
                var pointsTransacciones = result.Data.TransactionsAccounts.Where(l => l.IdTransactionType == 2).ToList();
                // These counts drive the next-page checks in ValidarsihaymasdatosSiguiente.
                _totalTransactions = result.Data.TransactionsAccounts.Count;
                _totalMisions = pointsTransacciones.Count;
                _totalFacturas = pointsFacturas.Count;
                // The full list is cached in Application.Current.Properties only once. Later loads
                // never overwrite the cached list or PointsAccountTransactionsTotalPrivateList.
                if (!Application.Current.Properties.ContainsKey("ListTransactions"))
                {
                    // Application.Current.Properties is the Xamarin.Forms application property
                    // dictionary. After the first successful load the key exists, so this branch
                    // runs once for as long as that key remains.
                    Application.Current.Properties["ListTransactions"] = result.Data.TransactionsAccounts;
                    PointsAccountTransactionsTotalPrivateList = (List<TransactionsAccountEntity>)Application.Current.Properties["ListTransactions"];
                }
                // Both properties receive the same list instance, so clearing one clears the
                // other. Each page is a slice of _totalItemsPage entries at the current page
                // index, so page 2 takes entries 20 to 29.
                PointsAccountTransactionsTotalList = PointsAccountTransactionsList = result.Data.TransactionsAccounts.Skip(_totalItemsPage * _currentTransactionPage).Take(_totalItemsPage).ToList();
                // Each row is given 60 units of height, capped at ten rows. Seven entries give
                // 420, and 25 entries give 600.
                this.SizePointsTransactionsList = (_totalTransactions > 10 ? 10 : _totalTransactions) * 60;
                // Each tab list is sliced with its own page index, so page changes on one tab
                // leave the slices of the other tabs where they were.
                this.PointsMisionsList = pointsTransacciones.Skip(_totalItemsPage * _currentMissionPage).Take(_totalItemsPage).ToList();
                // The height depends on the rows in the current page. Because a page holds at most
                // _totalItemsPage entries, a last page of 3 missions gives 180.
                this.SizePointsMisionsList = (PointsMisionsList.Count > 10 ? 10 : PointsMisionsList.Count) * 60;
                this.PointsFacturasList = pointsFacturas.Skip(_totalItemsPage * _currentFacturaPage).Take(_totalItemsPage).ToList();
                this.SizePointsFacturasList = (PointsFacturasList.Count > 10 ? 10 : PointsFacturasList.Count) * 60;
            }
            catch (Exception)
            {

            }
        }

        public ICommand TabbedCommand { get; }

        /// <summary>
        /// Filled only in the first-load branch of GetTransactionsData, from the cached
        /// "ListTransactions" entry.
        /// </summary>
        private List<TransactionsAccountEntity> PointsAccountTransactionsTotalPrivateList;

        /// <summary>
        /// Null until the constructor's background load assigns them. The
        /// OnPropertyChanged(string.Empty) call there publishes them to the view.
        /// </summary>
        public Prism.Commands.DelegateCommand OnTappedBlueCommand { get; set; }
        public Prism.Commands.DelegateCommand OnTappedRedCommand { get; set; }

        /// <summary>
        /// Holds the current page across all transaction types. The paging methods clear this list
        /// and LoadMoreAsync appends to it in place, so those changes do not pass through this
        /// setter.
        /// </summary>
        public List<TransactionsAccountEntity> PointsAccountTransactionsList
        {
            get { return _pointsAccountTransactionsList; }
            set { SetProperty(ref _pointsAccountTransactionsList, value); }
        }

        public List<TransactionsAccountEntity> PointsAccountTransactionsTotalList
        {
            get { return _pointsAccountTransactionsTotalList; }
            set { SetProperty(ref _pointsAccountTransactionsTotalList, value); }
        }
        public List<TransactionsAccountEntity> PointsFacturasList
        {
            get { return _pointsAccountFacturasList; }
            set { SetProperty(ref _pointsAccountFacturasList, value); }
        }
        public List<TransactionsAccountEntity> PointsMisionsList
        {
            get { return _pointsAccountMisionsList; }
            set { SetProperty(ref _pointsAccountMisionsList, value); }
        }

        public GridLength PuntosDisponiblesColumn
        {
            get { return _puntosDisponiblesColumn; }
            set { SetProperty(ref _puntosDisponiblesColumn, value); }
        }


        private int _HeightTarjeta;
        public int HeightTarjeta
        {
            get { return _HeightTarjeta; }
            set { SetProperty(ref _HeightTarjeta, value); }
        }
        private int _WidthTarjeta;
        public int WidthTarjeta
        {
            get { return _WidthTarjeta; }
            set { SetProperty(ref _WidthTarjeta, value); }
        }

        private Thickness _HeightTexto;

        public Thickness HeightTexto
        {
            get { return _HeightTexto; }
            set { SetProperty(ref _HeightTexto, value); }
        }

        public string TotalPointsTransactions
        {
            get { return _totalPintsTransactions; }
            set { SetProperty(ref _totalPintsTransactions, value); }
        }
        public string TotalPointsFacturas
        {
            get { return _totalPintsFacturas; }
            set { SetProperty(ref _totalPintsFacturas, value); }
        }
        public string TotalPointsMisions
        {
            get { return _totalPintsMisions; }
            set { SetProperty(ref _totalPintsMisions, value); }
        }
        public GridLength PuntosVencerColumn
        {
            get { return _puntosVencerColumn; }
            set { SetProperty(ref _puntosVencerColumn, value); }
        }

        public int PuntosDisponiblesHeigth
        {
            get { return _puntosDisponiblesHeigth; }
            set { SetProperty(ref _puntosDisponiblesHeigth, value); }
        }
        public string AccountId
        {
            get { return _accountId; }
            set { SetProperty(ref _accountId, value); }

        }
        public string UserFullName
        {
            get { return _userFullName; }
            set { SetProperty(ref _userFullName, value); }

        }

        public int PuntosVencerHeigth
        {
            get { return _puntosVencerHeigth; }
            set { SetProperty(ref _puntosVencerHeigth, value); }
        }

        /// <summary>
        /// Holds the header figure already formatted with group separators. It switches between the
        /// available balance (OnBlueTapped) and the expiring points (OnRedTapped).
        /// </summary>
        public string Puntos
        {
            get { return _puntos; }
            set { SetProperty(ref _puntos, value); }
        }
        public string PuntosAVencer
        {
            get { return _puntosAVencer; }
            set { SetProperty(ref _puntosAVencer, value); }
        }

        public string LabelPuntos
        {
            get { return _labelPuntos; }
            set { SetProperty(ref _labelPuntos, value); }
        }

        public Color PuntosColor
        {
            get { return _puntosColor; }
            set { SetProperty(ref _puntosColor, value); }
        }
        public Color BarraColorTransacciones
        {
            get { return _barraColorTransacciones; }
            set { SetProperty(ref _barraColorTransacciones, value); }
        }
        public Color BarraColorFacturas
        {
            get { return _barraColorFacturas; }
            set { SetProperty(ref _barraColorFacturas, value); }
        }
        public Color BarraColorMisiones
        {
            get { return _barraColorMisiones; }
            set { SetProperty(ref _barraColorMisiones, value); }
        }

        /// <summary>
        /// True while the header shows the available balance and false while it shows the expiring
        /// points.
        /// </summary>
        public bool IsPuntosDisponibles
        {
            get { return _isPuntosDisponibles; }
            set { SetProperty(ref _isPuntosDisponibles, value); }

        }
        public bool IsSelectTransacciones
        {
            get { return _isSelectTransacciones; }
            set { SetProperty(ref _isSelectTransacciones, value); }

        }
        public bool IsSelectFacturas
        {
            get { return _isSelectFacturas; }
            set { SetProperty(ref _isSelectFacturas, value); }

        }
        public bool IsSelectMisiones
        {
            get { return _isSelectMisiones; }
            set { SetProperty(ref _isSelectMisiones, value); }

        }

        /// <summary>
        /// Taken from the first entry of App.CurrentAccount.lstPuntosVencimiento, or a new default
        /// object when that list is empty.
        /// </summary>
        public PuntosVencimiento PuntosVencimiento
        {
            get { return _puntosVencimiento; }
            set { SetProperty(ref _puntosVencimiento, value); }
        }
        public bool IsVisibleGrafica
        {
            get { return _isVisibleGrafica; }
            set { SetProperty(ref _isVisibleGrafica, value); }
        }
        public bool IsVisibleCarousel
        {
            get { return _isVisibleCarousel; }
            set { SetProperty(ref _isVisibleCarousel, value); }
        }
        public string LabelPuntosAVencer
        {
            get { return _labelPuntosAVencer; }
            set { SetProperty(ref _labelPuntosAVencer, value); }
        }
        public string TituloGrafica
        {
            get { return _tituloGrafica; }
            set { SetProperty(ref _tituloGrafica, value); }
        }

        public bool IsOnlyDisponible
        {
            get { return _isOnlyDisponible; }
            set { SetProperty(ref _isOnlyDisponible, value); }
        }
        /// <summary>
        /// Switches the header back to the available balance and the filled "available" styles,
        /// after recording a "select_content" event.
        /// </summary>
        private async void OnBlueTapped()
        {
            try
            {
                // The analytics event is sent before anything changes. If it throws, or
                // App.CurrentAccount is null, none of the header values below change and the error
                // popup appears.
                GasCall.Track_Event("select_content", new Dictionary<string, string>
                {
                    { "ParameterTarget", "mis_puntos_vertodo" },
                    { "ParameterLocation", "general" },
                    { "ParameterType", "btn" },
                    { "ParameterText", "disponibles" },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });
                // The balance is read again from App.CurrentAccount, so the header shows the
                // current value rather than the one read during the constructor's load.
                Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["LetraNegra"];
                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];
                // This label uses App.CurrentAccount.TipoPunto, while the page titles use
                // App.TipoPunto.
                LabelPuntos = App.CurrentAccount.TipoPunto + " disponibles";

                IsPuntosDisponibles = true;
                IsVisibleGrafica = true;
            }
            catch (Exception)
            {
                DialogParameters popupConEstiloParametros = new DialogParameters();
                popupConEstiloParametros.Add("Message", App.AppErrorMessage);
                popupConEstiloParametros.Add("Button", "Aceptar");
                popupConEstiloParametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupConEstiloParametros, CloseDialogCallback);
            }
        }
        public DelegateCommand OnTappedTabsTransacciones { get; set; }
        public DelegateCommand OnTappedTabsFacturas { get; set; }
        public DelegateCommand OnTappedTabMisiones { get; set; }

        public DelegateCommand<object> LoadingCommand { get; set; }
        public DelegateCommand LoadingNextCommand { get; set; }
        public DelegateCommand LoadingBackCommand { get; set; }

        /// <summary>
        /// Each tab command maps to a fixed index for ChangeTab: transactions 0, invoices 1 and
        /// missions 2.
        /// </summary>
        private void TabsTransacciones()
        {
            ChangeTab(0);
        }

        private void TabsFacturas()
        {
            ChangeTab(1);
        }

        private void TabMisiones()
        {
            ChangeTab(2);
        }

        /// <summary>
        /// 0 selects transactions, 1 invoices and 2 missions. Each case records a "select_content"
        /// event before switching, and exactly one IsSelect flag is true afterwards.
        /// </summary>
        private void ChangeTab(int Tab)
        {
            // Switching tabs changes only flags and colours. No data is fetched and no page index
            // is reset, because GetTransactionsData has already filled all three tab lists. An
            // exception from the tracking call leaves the previous tab selected, and it is not
            // caught here.
            switch (Tab)
            {
                case 0:
                    GasCall.Track_Event("select_content", new Dictionary<string, string>
                    {
                        { "ParameterTarget", "mis_puntos_vertodo" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "transacciones" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    });
                    IsSelectTransacciones = true;
                    IsSelectFacturas = false;
                    IsSelectMisiones = false;
                    // The selected tab's bar takes the "LetraNegra" resource colour, and the other
                    // two take the same fixed hex colour used for the field start values.
                    BarraColorTransacciones = (Color)Application.Current.Resources["LetraNegra"];
                    BarraColorFacturas = Color.FromHex("#CCCCCC");
                    BarraColorMisiones = Color.FromHex("#CCCCCC");
                    break;
                case 1:
                    GasCall.Track_Event("select_content", new Dictionary<string, string>
                    {
                        { "ParameterTarget", "mis_puntos_vertodo" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "facturas" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    });
                    IsSelectTransacciones = false;
                    IsSelectFacturas = true;
                    IsSelectMisiones = false;
                    BarraColorTransacciones = Color.FromHex("#CCCCCC");
                    BarraColorFacturas = (Color)Application.Current.Resources["LetraNegra"];
                    BarraColorMisiones = Color.FromHex("#CCCCCC");
                    break;

                case 2:
                    GasCall.Track_Event("select_content", new Dictionary<string, string>
                    {
                        { "ParameterTarget", "mis_puntos_vertodo" },
                        { "ParameterLocation", "general" },
                        { "ParameterType", "btn" },
                        { "ParameterText", "misiones" },
                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                    });
                    IsSelectTransacciones = false;
                    IsSelectFacturas = false;
                    IsSelectMisiones = true;
                    BarraColorTransacciones = Color.FromHex("#CCCCCC");
                    BarraColorFacturas = Color.FromHex("#CCCCCC");
                    BarraColorMisiones = (Color)Application.Current.Resources["LetraNegra"];
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Nothing happens when the error popup closes.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }

        /// <summary>
        /// Applies the same tab selection and bar colours as ChangeTab but records no analytics
        /// event. Anything that is not an int, or an int outside 0 to 2, is ignored.
        /// </summary>
        public void Tabbed(object id)
        {
            if (id is int)
            {
                switch ((int)id)
                {
                    case 0:
                        IsSelectTransacciones = true;
                        IsSelectFacturas = false;
                        IsSelectMisiones = false;
                        BarraColorTransacciones = (Color)Application.Current.Resources["LetraNegra"];
                        BarraColorFacturas = Color.FromHex("#CCCCCC");
                        BarraColorMisiones = Color.FromHex("#CCCCCC");
                        break;
                    case 1:
                        IsSelectTransacciones = false;
                        IsSelectFacturas = true;
                        IsSelectMisiones = false;
                        BarraColorTransacciones = Color.FromHex("#CCCCCC");
                        BarraColorFacturas = (Color)Application.Current.Resources["LetraNegra"];
                        BarraColorMisiones = Color.FromHex("#CCCCCC");
                        break;

                    case 2:
                        IsSelectTransacciones = false;
                        IsSelectFacturas = false;
                        IsSelectMisiones = true;
                        BarraColorTransacciones = Color.FromHex("#CCCCCC");
                        BarraColorFacturas = Color.FromHex("#CCCCCC");
                        BarraColorMisiones = (Color)Application.Current.Resources["LetraNegra"];
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Holds the sample rows that ReloadDataProof builds. Title has a default and can be set
        /// from outside. Color can be set only inside this class, so every instance keeps its
        /// default.
        /// </summary>
        public class SimpleItem
        {
            private string _title;

            public string Title { get; set; } = "prueba";

            public Color Color { get; private set; } = Color.FromHex("#CCCCCC");
        }

        /// <summary>
        /// Switches the header to the points that are about to expire and records a
        /// "select_content" event. Any failure, including a null PuntosVencimiento, shows the
        /// generic error popup.
        /// </summary>
        private async void OnRedTapped()
        {
            try
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string>
                {
                    { "ParameterTarget", "mis_puntos_vertodo" },
                    { "ParameterLocation", "general" },
                    { "ParameterType", "btn" },
                    { "ParameterText", "a_vencer" },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

                // Reads PuntosVencimiento without a null check, so before the constructor's load
                // has assigned it this line throws and the catch shows the error popup.
                Puntos = ((int)PuntosVencimiento.PuntosVencen).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["LetraNegra"];
                // The Fill and Empty styles are swapped compared with OnBlueTapped, so the
                // expiring button and label appear filled and the available ones appear empty.
                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerFill"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesEmpty"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerFill"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesEmpty"];
                // The expiry date is shown as dd/MM/yyyy here, unlike the spelled-out Spanish date
                // set during loading.
                LabelPuntos = String.Format("{0:dd/MM/yyyy}", PuntosVencimiento.FechaCorte);
                LabelPuntosAVencer = App.CurrentAccount.TipoPunto + " a vencer el";
                // With this false the view is in its expiring state. OnBlueTapped sets it back to
                // true.
                IsPuntosDisponibles = false;
                IsVisibleGrafica = true;
            }
            catch (Exception)
            {
                DialogParameters popupConEstiloParametros = new DialogParameters();
                popupConEstiloParametros.Add("Message", App.AppErrorMessage);
                popupConEstiloParametros.Add("Button", "Aceptar");
                popupConEstiloParametros.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupConEstiloParametros, CloseDialogCallback);
            }
        }

        /// <summary>
        /// param is not read. Because this method is async void, the command cannot await it, and
        /// an exception from LoadMoreAsync is not caught in this method.
        /// </summary>
        private async void LoadingAsync(object param)
        {
            await LoadMoreAsync();
        }

        /// <summary>
        /// Returns true when the selected tab is past its first page. If no tab is selected it
        /// returns false.
        /// </summary>
        public bool ValidarsihaymasdatosAtras()
        {
            // Each clause pairs a tab flag with that tab's page index, so only the selected tab's
            // position counts. For example, invoices on page 0 give false even while transactions
            // are on page 3.
            if (((IsSelectTransacciones) && (_currentTransactionPage > 0))
                || ((IsSelectMisiones) && (_currentMissionPage > 0))
                ||
                ((IsSelectFacturas) && (_currentFacturaPage > 0)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true when the selected tab has entries beyond its current page. With 10 per
        /// page, page index 1 and 25 entries, 10 * 2 = 20 &lt; 25 gives true; with 20 entries it
        /// gives false.
        /// </summary>
        public bool ValidarsihaymasdatosSiguiente()
        {
            // Because && binds tighter than ||, the missions clause groups as a pair even without
            // its own parentheses. The totals come from the last GetTransactionsData call.
            if (((IsSelectTransacciones) && (_totalItemsPage * (_currentTransactionPage + 1) < _totalTransactions))
                || (IsSelectMisiones) && (_totalItemsPage * (_currentMissionPage + 1) < _totalMisions)
                ||
                ((IsSelectFacturas) && (_totalItemsPage * (_currentFacturaPage + 1) < _totalFacturas)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes back one page on the selected tab and rebuilds the pages. Nothing happens when
        /// ValidarsihaymasdatosAtras says the tab is on its first page, so a page index never drops
        /// below zero. Any exception is swallowed.
        /// </summary>
        private async void LoadingBackAsync()
        {
            try
            {
                if (ValidarsihaymasdatosAtras())
                {
                    App.Instance.ShowPopupLoading(false);

                    // The list is emptied before the reload, so the bound view is cleared while
                    // the data is fetched again.
                    this.PointsAccountTransactionsList.Clear();
                    // Only the page counter of the selected tab moves. The other tabs keep their
                    // position.
                    if (IsSelectTransacciones)
                    {
                        _currentTransactionPage = _currentTransactionPage - 1;
                    }
                    if (IsSelectFacturas)
                    {
                        _currentFacturaPage = _currentFacturaPage - 1;
                    }
                    if (IsSelectMisiones)
                    {
                        _currentMissionPage = _currentMissionPage - 1;
                    }
                    // GetTransactionsData is async void, so HidePopup on the next line runs as
                    // soon as the request starts, before the new page arrives.
                    this.GetTransactionsData();
                    App.Instance.HidePopup();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Goes forward one page on the selected tab when ValidarsihaymasdatosSiguiente allows it,
        /// then rebuilds the pages. Exceptions are swallowed, and if one occurs after the popup
        /// opens, the HidePopup call below is skipped.
        /// </summary>
        private async void LoadingNextAsync()
        {
            try
            {
                // The loading popup is shown even when there is no next page, and it is hidden
                // again right after the check.
                App.Instance.ShowPopupLoading(false);
                // With 10 per page and 25 transactions, three pages are reachable (indices 0, 1
                // and 2). On index 2, 30 < 25 is false, so the index stays put.
                if (ValidarsihaymasdatosSiguiente())
                {
                    this.PointsAccountTransactionsList.Clear();
                    if (IsSelectTransacciones)
                    {
                        _currentTransactionPage = _currentTransactionPage + 1;
                    }
                    if (IsSelectFacturas)
                    {
                        _currentFacturaPage = _currentFacturaPage + 1;
                    }
                    if (IsSelectMisiones)
                    {
                        _currentMissionPage = _currentMissionPage + 1;
                    }
                    // As in LoadingBackAsync, this call is not awaited, so the popup closes before
                    // the refreshed lists are assigned.
                    this.GetTransactionsData();
                }
                App.Instance.HidePopup();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Waits three seconds and then fetches the history again. It always appends the second
        /// block of _totalItemsPage entries, whatever page is currently shown.
        /// </summary>
        protected virtual async Task LoadMoreAsync()
        {
            // The fixed three-second wait runs before the request, so every LoadingCommand call
            // takes at least that long before anything is appended.
            await Task.Delay(3 * 1000);
            var result = await DataAccess.DataAccess.GetCuentaTransacionTipoAsync(Settings.IdCuenta);

            // Appends the entries with indices 10 to 19 of a new full fetch to the list already on
            // screen. These entries do not pass through the formatting loop in
            // GetTransactionsData.
            PointsAccountTransactionsList.AddRange(result.Data.TransactionsAccounts.Skip(_totalItemsPage).Take(_totalItemsPage));
            // Turns off the infinite-loading flag that the constructor set to true.
            this.IsLoadingInfinite = false;
        }
        /// <summary>
        /// Sets TotalRecords to 240 and assigns a new FlowObservableCollection to Items, which
        /// raises change notification for Items.
        /// </summary>
        public void ReloadDataProof()
        {
            List<object> dataList = new List<object>();
            int totalItems = 60;
            TotalRecords = 240;

            // Builds 60 SimpleItem objects titled "Item nr 0" to "Item nr 59" in the local
            // dataList.
            for (int i = 0; i < totalItems; i++)
            {
                dataList.Add(new SimpleItem
                {
                    Title = string.Format("Item nr {0}", i)
                });
            }
            Items = new FlowObservableCollection<object>();
        }
    }
}
