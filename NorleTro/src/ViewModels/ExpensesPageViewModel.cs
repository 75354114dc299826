/*
 * Loads the account's redemption orders and flattens them into one list of prize rows for the
 * expenses page, then opens a detail page for the row the user picks. Iniciar fetches the orders
 * with DataAccess.GetPedidosRest and copies each order's shared fields onto its prizes. It also
 * flags the first prize of every order as a group header. It runs from the constructor and again
 * from both navigation callbacks, and _procesandoExpenses lets only one run proceed at a time.
 */
using NorleTro.DataAccess;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmHelpers;
using Prism.Commands;
using Prism.Navigation;
using NorleTro.Controls;
using NorleTro.Views;
using NorleTro.Services;
using NorleTro.Helpers;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class ExpensesPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private bool _notData;
        private double _cornerFrame;
        /// <summary>
        /// True while Iniciar is between fetch and publish. A call that arrives then does nothing,
        /// and the flag is cleared on success or on exception.
        /// </summary>
        private bool _procesandoExpenses;

        public ExpensesPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            OnOrderSelectedCommand = new DelegateCommand(OnOrderSelected);
            Iniciar();
            ContinueCommand = new DelegateCommand(Continue);
        }

        public DelegateCommand ContinueCommand { get; set; }

        public async void Iniciar()
        {
            try
            {
                bool is_ios = Xamarin.Forms.Device.RuntimePlatform == Device.iOS;

                if (_procesandoExpenses == false)
                {
                    _procesandoExpenses = true;
                    // Awaiting here yields control, so constructor or navigation calls that arrive
                    // while the fetch is pending see the flag set and are skipped.
                    var list = await DataAccess.DataAccess.GetPedidosRest(Settings.IdCuenta);

                    // An empty result sets NotData but still replaces Orders with an empty
                    // collection. A non-empty result sets NotData back to false.
                    if (list.Count <= 0)
                    {
                        NotData = true;
                    }
                    else
                    {
                        NotData = false;
                    }

                    var list_c = new ObservableRangeCollection<PedidoPremio>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Each prize row takes its order's number, IDs, points, dates, claimant
                        // and address, so the flat list carries order details itself. Missing
                        // dates become DateTime.MinValue.
                        for (int j = 0; j < list[i].lstPremios.Count; j++)
                        {
                            list[i].lstPremios[j].num = list[i].num;
                            list[i].lstPremios[j].IDPedido = list[i].IDPedido;
                            list[i].lstPremios[j].PuntosRedimidos = list[i].PuntosRedimidos;
                            list[i].lstPremios[j].Fecha = list[i].Fecha ?? DateTime.MinValue;
                            list[i].lstPremios[j].FechaEntrega = list[i].FechaEntrega ?? DateTime.MinValue;
                            list[i].lstPremios[j].FechaDespacho = list[i].FechaDespacho ?? DateTime.MinValue;
                            list[i].lstPremios[j].PersonaReclama = list[i].PersonaReclama;
                            list[i].lstPremios[j].Direccion = list[i].Direccion;
                            list[i].lstPremios[j].IDTransaccion = list[i].IDTransaccion;
                            // Only the first prize of each order becomes a header; other rows keep
                            // whatever IsHeader and IsFirst values they already had. Example:
                            // orders A (a1, a2) and B (b1) give a1 as a header with IsFirst false,
                            // a2 as a plain row, and b1 as a header with IsFirst true.
                            if (list[i].lstPremios[j] == list[i].lstPremios[0])
                            {
                                list[i].lstPremios[j].IsHeader = true;
                                if (list[i].lstPremios[j] == list[0].lstPremios[0])
                                {
                                    list[i].lstPremios[j].IsFirst = false;
                                }
                                else
                                {
                                    list[i].lstPremios[j].IsFirst = true;
                                }
                            }
                            list_c.Add(list[i].lstPremios[j]);
                        }
                    }
                    // Orders is assigned a new collection before filling, so its change
                    // notification fires for an empty list, and AddRange then adds every row in
                    // one batch.
                    Orders = new ObservableRangeCollection<PedidoPremio>();
                    Orders.AddRange(list_c);
                    _procesandoExpenses = false;
                }

            }
            catch (Exception)
            {
                _procesandoExpenses = false;
            }
        }

        public bool NotData
        {
            get => _notData;
            set => SetProperty(ref _notData, value);
        }

        public double CornerFrame
        {
            get => _cornerFrame;
            set => SetProperty(ref _cornerFrame, value);
        }
        // Predeterminados
        public string Title { get; set; } = "Mis Redenciones";

        // Listado de pedidos
        private ObservableRangeCollection<PedidoPremio> _ordersList;
        public ObservableRangeCollection<PedidoPremio> Orders
        {
            get => _ordersList;
            set => SetProperty(ref _ordersList, value);
        }

        // Comandos
        public PedidoPremio OrderSelected { get; set; }
        public DelegateCommand OnOrderSelectedCommand { get; set; }
        /// <summary>
        /// OrderSelected must be set before this command runs. Its name, prize ID and order ID go
        /// into a "select_content" analytics event along with the account ID.
        /// </summary>
        private void OnOrderSelected()
        {
            GasCall.Track_Event("select_content", new Dictionary<string, string>
            {
                { "ParameterTarget", "mis_pedidos" },
                { "ParameterLocation", "item"  },
                { "ParameterType", "button" },
                { "ParameterText", OrderSelected.Nombre.ToString() },
                { "kParameterItemID", OrderSelected.IDPremio.ToString() },
                { "kParameterTransactionID", OrderSelected.IDPedido.ToString() },
                { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
            });

            var NavigationParams = new NavigationParameters
            {
                {"OrderSelected", OrderSelected}
            };
            // NavigateAsync is not awaited, so ClearSelection on the list page runs right away.
            _navigationService.NavigateAsync($"{nameof(ExpensesDetailPageV2)}", NavigationParams);
            ExpensesPage.Instance.ClearSelection();
        }

        /// <summary>
        /// Both navigation callbacks call Iniciar, so arriving at the page reloads the orders. A
        /// call is dropped if an earlier one is still fetching.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            Iniciar();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            Iniciar();
        }

        /// <summary>
        /// Bound as ContinueCommand; leaves the page through
        /// App.Instance.ClearNavigationToCategoryCatalog.
        /// </summary>
        public void Continue()
        {
            App.Instance.ClearNavigationToCategoryCatalog();
        }
    }
}
