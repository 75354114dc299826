/*
 * View model for a points-summary page that shows either the account's available balance or its
 * points about to expire, plus up to three recent items from each of three transaction groups. The
 * constructor records itself in the static Instance, starts loading through InicializarConAviso,
 * hides the loading popup and creates the commands. Inicializar reads the account, user and
 * program from App globals and from DataAccess using Helpers.Settings.IdCuenta, fills
 * PointsMisionsList on the main thread and picks the starting view. OnBlueTapped and OnRedTapped
 * switch between the two views by swapping the bound styles, labels and figure, and each logs an
 * analytics event.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NorleTro.Controls;
using NorleTro.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using NorleTro.Util;

namespace NorleTro.ViewModels
{
    public class SummaryPointsBrandPageViewModel : BindableBase
    {
        /// <summary>
        /// Points to the most recently constructed instance, because every constructor call
        /// overwrites it before doing anything else.
        /// </summary>
        public static SummaryPointsBrandPageViewModel Instance;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private string _puntos;
        private List<Models.PointType> _pointsTransactionsList;
        private List<Models.PointType> _pointsFacturasList;
        private List<Models.transaccionAgrupado> _puntosPorMarca;
        private Models.PuntosVencimiento _puntosVencimiento;
        private string _userFullName;
        private string _accountId;
        private string _nombreprograma;

        private string _tipoPunto;
        /// <summary>
        /// Bound property that nothing in this class assigns; the load and the tap handlers read
        /// App.TipoPunto or App.CurrentAccount.TipoPunto instead.
        /// </summary>
        public string TipoPunto { get => _tipoPunto; set => SetProperty(ref _tipoPunto, value); }

        private readonly IDialogService _PopUpService;
        public Style EstiloButtonDisponible { get => _EstiloButtonDisponible; set => SetProperty(ref _EstiloButtonDisponible, value); }
        public Style EstiloButtonAVencer { get => _EstiloButtonAVencer; set => SetProperty(ref _EstiloButtonAVencer, value); }
        public Style EstiloLabelDisponible { get => _EstiloLabelDisponible; set => SetProperty(ref _EstiloLabelDisponible, value); }
        public Style EstiloLabelAVencer { get => _EstiloLabelAVencer; set => SetProperty(ref _EstiloLabelAVencer, value); }
        /// <summary>
        /// Clears the chart title through the property so bindings are notified; nothing in this
        /// class calls it.
        /// </summary>
        public void EmptyTitle()
        {
            TituloGrafica = "";
        }

        /// <summary>
        /// These four initial styles match the "available" view that OnBlueTapped sets. Field
        /// initializers run before the constructor body and outside its try blocks, so each key
        /// must already exist in Application.Current.Resources, or the ResourceDictionary indexer
        /// throws KeyNotFoundException while the view model is being built.
        /// </summary>
        Style _EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];

        Style _EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];

        Style _EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];

        Style _EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];

        private int _HeightTarjeta;
        private int _WidthTarjeta;
        private Thickness _HeightTexto;

        /// <summary>
        /// Two equal star columns, 5* and 5*, split the row in half. Inicializar changes them to
        /// 100* and 0 when no points expire, so the available column takes the whole width.
        /// </summary>
        GridLength _puntosDisponiblesColumn = new GridLength(5, GridUnitType.Star);
        GridLength _puntosVencerColumn = new GridLength(5, GridUnitType.Star);

        /// <summary>
        /// Nothing in this class changes these two heights after these initial values.
        /// </summary>
        int _puntosDisponiblesHeigth = 30;
        int _puntosVencerHeigth = 25;

        /// <summary>
        /// Placeholder until OnBlueTapped replaces it with the point type followed by
        /// "disponibles".
        /// </summary>
        string _labelPuntos = "disponibles";
        bool _isPuntosDisponibles = true;

        /// <summary>
        /// Looked up at construction like the styles above, so the "LetraNegra" key must also exist
        /// by then.
        /// </summary>
        Color _puntosColor = (Color)Application.Current.Resources["LetraNegra"];
        bool _isVisibleGrafica = true;
        string _labelPuntosAVencer = "a vencer el";

        string _tituloGrafica = string.Empty;
        /// <summary>
        /// Starts true and is set to false only when the account has points available but none
        /// expiring.
        /// </summary>
        bool _isOnlyDisponible = true;
        private ObservableCollection<Models.PointType> _pointsMisionsList;

        /// <summary>
        /// The steps run in a fixed order: the collection is created before loading starts, because
        /// Inicializar later adds to PointsMisionsList.
        /// </summary>
        public SummaryPointsBrandPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            IDialogService PopUpService)
        {
            Instance = this;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _PopUpService = PopUpService;
            try
            {
                PointsMisionsList = new ObservableCollection<Models.PointType>();
                try
                {
                    // Failures inside Inicializar, before or after its first await, are shown by
                    // InicializarConAviso; this catch covers anything else raised here.
                    _ = InicializarConAviso();
                }
                catch (Exception)
                {
                    // The three keys are the parameters given to the "PopUp_MensajeGenerico"
                    // dialog. The same set appears in each catch block of this class.
                    DialogParameters popupParams = new DialogParameters
                {
                    { "Message", App.AppErrorMessage},
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" },
                };
                    _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParams, CloseDialogCallback);
                }
                finally
                {
                    // Runs once InicializarConAviso hands back its task. That happens after
                    // Inicializar has shown the loading popup and reached its first await that is
                    // still pending, not when all the data has arrived.
                    App.Instance.HidePopup();
                }

                // The commands are created after loading starts. The starting view does not depend
                // on them, because Inicializar calls OnBlueTapped and OnRedTapped directly.
                OnTappedBlueCommand = new DelegateCommand(OnBlueTapped);
                OnTappedRedCommand = new DelegateCommand(OnRedTapped);
                CommandSummaryPointsPage = new DelegateCommand(NavigateToSummaryPointsPage);
            }
            catch (Exception)
            {
                // Reached when creating the collection or the commands throws, or when the inner
                // catch or finally throws, for example from HidePopup.
                DialogParameters popupParams = new DialogParameters
                {
                    { "Message", App.AppErrorMessage},
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" },
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParams, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Runs Inicializar and shows the generic error popup if it fails at any point.
        /// </summary>
        private async Task InicializarConAviso()
        {
            try
            {
                await Inicializar();
            }
            catch (Exception)
            {
                // Any exception from any step of Inicializar, including ones after its awaits,
                // ends here. The rest of the load is then skipped, so later properties keep their
                // defaults.
                CallAlert.CallAlertDefault(App.AppErrorMessage, CloseDialogCallback, _PopUpService);
            }
        }

        async Task Inicializar()
        {
            App.Instance.ShowPopupLoading(false);

            // Grouped per-brand totals for the account stored in Helpers.Settings.IdCuenta,
            // fetched before anything else is read.
            PuntosPorMarca = await DataAccess.DataAccess.GetTransacionAgrupadoAsync(Helpers.Settings.IdCuenta);


            // Fetches the user account only when none is cached, and stores it in App so later
            // readers reuse it. App.CurrentAccount and App.CurrentProgram get no such fallback and
            // must already be set.
            if (App.CurrentUserAccount == null)
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Helpers.Settings.IdCuenta);

            UserFullName = App.CurrentUserAccount.User.Nombres;
            AccountId = App.CurrentAccount.Uuid;
            NombrePrograma = App.CurrentProgram.Programa.ToUpper();
            List<string> namePogram = App.CurrentUserAccount.User.Name.Split(' ').ToList<string>();
            // For example, if App.TipoPunto is "Puntos", the title becomes "Resumen de mis
            // puntos".
            TituloGrafica = ($"Resumen de mis {App.TipoPunto.ToLower()}");

            // Takes the first expiration entry, or a fresh instance when the list is empty, so
            // PuntosVencimiento is never null when the code below reads PuntosVencen.
            PuntosVencimiento = App.CurrentAccount.lstPuntosVencimiento.Any() ? App.CurrentAccount.lstPuntosVencimiento.FirstOrDefault() : new Models.PuntosVencimiento();
            // The cast drops any fraction, and "N0" adds thousands separators for the current
            // culture. For example, 1234.7 becomes 1234 and is shown as "1,234" under en-US.
            Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");

            _ = Device.RuntimePlatform == Device.iOS;
            List<Models.FatherPointType> transactionsList = await DataAccess.DataAccess.GetCuentaTransacionAsync(Helpers.Settings.IdCuenta);
            // Picks the first group with transaction type 1, 2 or 3. A type missing from the
            // response yields null, and that group is then skipped.
            Models.FatherPointType listPointsTransaction = transactionsList.FirstOrDefault(l => l.IDTipoTransaccion == 1);
            Models.FatherPointType listPointsFacturas = transactionsList.FirstOrDefault(l => l.IDTipoTransaccion == 2);
            Models.FatherPointType listPointsMisions = transactionsList.FirstOrDefault(l => l.IDTipoTransaccion == 3);

            // PointsMisionsList is bound to the UI, so additions are queued to the main thread.
            // The queued block can run after the rest of Inicializar has already set the layout
            // below.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Groups are added in type order 1, 2, 3, with at most three items each and each
                // item given its group's Iconos, so the list holds at most nine entries. For
                // example, five type-1 items, no type 2 and two type 3 give 3 + 0 + 2 = 5 entries.
                if (listPointsTransaction != null)
                {
                    if (listPointsTransaction.Transacciones.Count > 0)
                    {
                        List<Models.PointType> PointsList = listPointsTransaction.Transacciones.Take(3).ToList();
                        PointsList.ForEach(a => a.Icono = listPointsTransaction.Iconos);
                        foreach (var item in PointsList)
                        {
                            PointsMisionsList.Add(item);
                        }
                    }
                }

                if (listPointsFacturas != null)
                {
                    if (listPointsFacturas.Transacciones.Count > 0)
                    {
                        List<Models.PointType> PointsList = listPointsFacturas.Transacciones.Take(3).ToList();
                        PointsList.ForEach(a => a.Icono = listPointsFacturas.Iconos);
                        foreach (var item in PointsList)
                        {
                            PointsMisionsList.Add(item);
                        }
                    }
                }

                if (listPointsMisions != null)
                {
                    if (listPointsMisions.Transacciones.Count > 0)
                    {
                        List<Models.PointType> PointsList = listPointsMisions.Transacciones.Take(3).ToList();
                        PointsList.ForEach(a => a.Icono = listPointsMisions.Iconos);
                        foreach (var item in PointsList)
                        {
                            PointsMisionsList.Add(item);
                        }
                    }
                }
            });

            // Card and text sizes are copied from the App values so the page can bind to them.
            HeightTarjeta = App.HeightTarjeta;
            WidthTarjeta = App.WidthTarjeta;
            HeightTexto = App.HeightTexto;

            _ = AppScreen.HeightTarjeta;
            _ = AppScreen.WidthTarjeta;
            _ = AppScreen.HeightTexto;
            // Starting view: with a balance and expiring points, the "available" view shows both
            // columns. With a zero balance, OnRedTapped replaces it with the "expiring" view. With
            // no expiring points, the available column fills the row. When neither value is above
            // zero, the chart is hidden. Each handler call also logs its analytics event, so
            // loading the page logs one or two events.
            if (App.CurrentAccount.SaldoPuntos > 0 || PuntosVencimiento.PuntosVencen > 0)
            {
                IsPuntosDisponibles = true;
                OnBlueTapped();

                if (App.CurrentAccount.SaldoPuntos == 0)
                {
                    IsPuntosDisponibles = false;
                    OnRedTapped();
                }

                if (PuntosVencimiento.PuntosVencen == 0)
                {
                    PuntosDisponiblesColumn = new GridLength(100, GridUnitType.Star);
                    PuntosVencerColumn = new GridLength(0);
                    IsOnlyDisponible = false;

                }
            }
            else
                IsVisibleGrafica = false;
        }
        #region Métodos por mejorar
        public ICommand TabbedCommand { get; }
        public DelegateCommand OnTappedBlueCommand { get; set; }
        public DelegateCommand OnTappedRedCommand { get; set; }
        public DelegateCommand CommandSummaryPointsPage { get; set; }

        public GridLength PuntosDisponiblesColumn { get => _puntosDisponiblesColumn; set => SetProperty(ref _puntosDisponiblesColumn, value); }
        public int HeightTarjeta { get => _HeightTarjeta; set => SetProperty(ref _HeightTarjeta, value); }
        public int WidthTarjeta { get => _WidthTarjeta; set => SetProperty(ref _WidthTarjeta, value); }
        public Thickness HeightTexto { get => _HeightTexto; set => SetProperty(ref _HeightTexto, value); }
        public GridLength PuntosVencerColumn { get => _puntosVencerColumn; set => SetProperty(ref _puntosVencerColumn, value); }
        public ObservableCollection<Models.PointType> PointsMisionsList { get => _pointsMisionsList; set => SetProperty(ref _pointsMisionsList, value); }
        public List<Models.PointType> PointsTransactionsList { get => _pointsTransactionsList; set => SetProperty(ref _pointsTransactionsList, value); }
        public List<Models.PointType> PointsFacturasList { get => _pointsFacturasList; set => SetProperty(ref _pointsFacturasList, value); }
        public List<Models.transaccionAgrupado> PuntosPorMarca { get => _puntosPorMarca; set => SetProperty(ref _puntosPorMarca, value); }
        public int PuntosDisponiblesHeigth { get => _puntosDisponiblesHeigth; set => SetProperty(ref _puntosDisponiblesHeigth, value); }
        public string AccountId { get => _accountId; set => SetProperty(ref _accountId, value); }

        public string UserFullName { get => _userFullName; set => SetProperty(ref _userFullName, value); }
        public string NombrePrograma { get => _nombreprograma; set => SetProperty(ref _nombreprograma, value); }
        public int PuntosVencerHeigth { get => _puntosVencerHeigth; set => SetProperty(ref _puntosVencerHeigth, value); }
        public string LabelPuntos { get => _labelPuntos; set => SetProperty(ref _labelPuntos, value); }
        public bool IsPuntosDisponibles { get => _isPuntosDisponibles; set => SetProperty(ref _isPuntosDisponibles, value); }
        public Models.PuntosVencimiento PuntosVencimiento { get => _puntosVencimiento; set => SetProperty(ref _puntosVencimiento, value); }
        public bool IsVisibleGrafica { get => _isVisibleGrafica; set => SetProperty(ref _isVisibleGrafica, value); }
        public Color PuntosColor { get => _puntosColor; set => SetProperty(ref _puntosColor, value); }
        public string LabelPuntosAVencer { get => _labelPuntosAVencer; set => SetProperty(ref _labelPuntosAVencer, value); }
        public string Puntos { get => _puntos; set => SetProperty(ref _puntos, value); }
        public string TituloGrafica { get => _tituloGrafica; set => SetProperty(ref _tituloGrafica, value); }
        public bool IsOnlyDisponible { get => _isOnlyDisponible; set => SetProperty(ref _isOnlyDisponible, value); }
        #endregion

        /// <summary>
        /// Shows the available balance, truncated and formatted as in Inicializar, and puts the
        /// Fill styles on the "available" frame and label. An exception, such as a missing resource
        /// key or a null App.CurrentAccount, shows the generic error popup instead, leaving the
        /// properties that were already set.
        /// </summary>
        async void OnBlueTapped()
        {
            try
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string> { { "ParameterTarget", "mis_puntos" }, { "ParameterLocation", "general" }, { "ParameterType", "btn" }, { "ParameterText", "disponibles" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });

                Puntos = ((int)App.CurrentAccount.SaldoPuntos).ToString("N0");
                PuntosColor = (Color)Application.Current.Resources["LetraNegra"];
                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerEmpty"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesFill"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerEmpty"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesFill"];
                LabelPuntos = $"{App.CurrentAccount.TipoPunto} disponibles";
                IsPuntosDisponibles = true;
                IsVisibleGrafica = true;
            }
            catch (Exception)
            {
                DialogParameters popupParams = new DialogParameters
                {
                    { "Message", App.AppErrorMessage},
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" },
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParams, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Ignores the dialog result, so closing any popup opened with it triggers no follow-up.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        /// <summary>
        /// Mirror of OnBlueTapped for expiring points: the figure becomes PuntosVencen, and the
        /// Fill and Empty styles swap frames. LabelPuntos then holds the cut-off date as two-digit
        /// day/month/four-digit year, while LabelPuntosAVencer holds the point type and "a vencer
        /// el".
        /// </summary>
        async void OnRedTapped()
        {
            try
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string> { { "ParameterTarget", "mis_puntos" }, { "ParameterLocation", "general" }, { "ParameterType", "btn" }, { "ParameterText", "a_vencer" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });

                Puntos = ((int)PuntosVencimiento.PuntosVencen).ToString("N0");

                PuntosColor = (Color)Application.Current.Resources["LetraNegra"];
                EstiloButtonAVencer = (Style)Application.Current.Resources["FrameAVencerFill"];
                EstiloButtonDisponible = (Style)Application.Current.Resources["FrameDisponiblesEmpty"];
                EstiloLabelAVencer = (Style)Application.Current.Resources["LabelAVencerFill"];
                EstiloLabelDisponible = (Style)Application.Current.Resources["LabelDisponiblesEmpty"];
                LabelPuntos = $"{PuntosVencimiento.FechaCorte:dd/MM/yyyy}";
                LabelPuntosAVencer = $"{App.CurrentAccount.TipoPunto} a vencer el";
                IsPuntosDisponibles = false;
                IsVisibleGrafica = true;
            }
            catch (Exception)
            {
                DialogParameters popupParams = new DialogParameters
                {
                    { "Message", App.AppErrorMessage},
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" },
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParams, CloseDialogCallback);
            }
        }

        /// <summary>
        /// Logs the "ver_todo" analytics event, then asks Prism to navigate to the page registered
        /// as "SummaryPointsPage". This handler has no try/catch of its own.
        /// </summary>
        private async void NavigateToSummaryPointsPage()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string> { { "ParameterTarget", "mis_puntos" }, { "ParameterLocation", "general" }, { "ParameterType", "btn" }, { "ParameterText", "ver_todo" }, { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() } });
            await _navigationService.NavigateAsync("SummaryPointsPage");
        }
    }

}
