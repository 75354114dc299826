/*
 * Shows one reward order on a detail page. OnNavigatedTo takes the order from the "OrderSelected"
 * navigation parameter. inicializar then copies its fields into bindable properties, whose setters
 * raise change notifications. A second step stores the QR code and hands it to the V2 page through
 * that page's static Instance. OrderSelected is shared by inicializar, the QR step and
 * NavigateToAccount, which passes it on to the QR page, and CloseCommand returns to the previous
 * page.
 */
using System;
using System.Collections.Generic;
using Plugin.AudioRecorder;

using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Older detail view model. Compared with the V2 version, it has no retry-payment, image or QR
    /// download commands and no dialog service. It also stores Direccion and Estado without the
    /// "Direccion:" and "Estado:" prefixes.
    /// </summary>
    public class ExpensesDetailPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        /// <summary>
        /// Used by Close to go back and by NavigateToAccount to open the QR page.
        /// </summary>
        private readonly INavigationService _navigationService;
        public string Title { get; set; }
        /// <summary>
        /// Null until OnNavigatedTo assigns it from the navigation parameter. inicializar and
        /// NavigateToAccount both read it, so they depend on that navigation having happened first.
        /// </summary>
        public PedidoPremio OrderSelected { get; set; }
        public ObservableRangeCollection<Price> Prices { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public List<Price> ArrPrices { get; set; }
        /// <summary>
        /// Prism supplies the navigation service. The commands are built here, so they exist before
        /// the page binds, but no display field holds order data until OnNavigatedTo runs.
        /// </summary>
        public ExpensesDetailPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Title = $"Detalle del pedido";
            NavigateToQrCode = new DelegateCommand(NavigateToAccount);
            Prices = new ObservableRangeCollection<Price>();
            CloseCommand = new DelegateCommand(Close);
        }

        /// <summary>
        /// Needs a non-null OrderSelected. A missing FechaEntrega or FechaDespacho is stored as
        /// DateTime.MinValue, and the visibility flags hide it.
        /// </summary>
        public void inicializar()
        {
            Observaciones = OrderSelected.Observaciones;
            Direccion = OrderSelected.Direccion;
            FechaEntrega = OrderSelected.FechaEntrega.HasValue ? OrderSelected.FechaEntrega.Value : DateTime.MinValue;
            FechaDespacho = OrderSelected.FechaDespacho.HasValue ? OrderSelected.FechaDespacho.Value : DateTime.MinValue;
            // IDPedido is turned into text with the current culture and no number format.
            IDTransaccion = OrderSelected.IDPedido.ToString();
            Fecha = OrderSelected.TxtFecha;
            // Cantidad and PuntosRedimidos use plain ToString, with no grouping. A value of 1500
            // shows as "1500", while PuntosXUnidad below would show "1,500".
            Cantidad = OrderSelected.Cantidad.ToString();
            PuntosRedimidos = OrderSelected.PuntosRedimidos.ToString();
            Nombre = OrderSelected.Nombre;
            // "N0" adds group separators and no decimals. For example, 1500 becomes "1,500" in a
            // culture that groups with commas.
            PuntosXUnidad = OrderSelected.PuntosXUnidad.ToString("N0");
            // Here Unidad is a label built from the program's point type plus ": ", not a
            // formatted number as in V2.
            Unidad = App.TipoPunto + ": ";
            IsVisibleFechaEntrega = OrderSelected.IsVisibleFechaEntrega;
            IsVisibleFechaDespacho = OrderSelected.IsVisibleFechaDespacho;
            ImagenPremio = OrderSelected.ImagenPremio;
            IsVisibleValorDinero = OrderSelected.IsVisibleValorDinero;
            // Kept as a number, so any currency formatting is left to the view binding.
            ValorEnDinero = OrderSelected.ValorEnDinero;
            // Estado holds the raw state text. The "Estado: " prefix and the date are added only
            // in CompleteEstado below.
            Estado = OrderSelected.Estado;
            IsVisibleFechaEstado = OrderSelected.IsVisibleFechaEstado;
            // DateTime.MinValue stands in for a missing status date, so the view has to rely on
            // IsVisibleFechaEstado to hide it.
            FechaEstado = OrderSelected.DateFechaEstado.HasValue ? OrderSelected.DateFechaEstado.Value : DateTime.MinValue;
            // With no status date, the text carries the formatted DateTime.MinValue. The format
            // mixes the 24-hour HH with the AM/PM marker tt.
            CompleteEstado = "Estado: " + OrderSelected.Estado + "  " + (OrderSelected.DateFechaEstado.HasValue ? OrderSelected.DateFechaEstado.Value : DateTime.MinValue).ToString("dd MMM yyyy HH:mm tt");

            // Shipping data is hidden only for program 40.
            if (App.CurrentProgram.IdPrograma != 40)
                VisibleDatosEnvio = true;
            else
                VisibleDatosEnvio = false;
        }

        private void Close()
        {
            // Navigation is fired without awaiting it, so a failure is not reported.
            _navigationService.GoBackAsync();
        }

        /// <summary>
        /// Bound in the constructor to NavigateToAccount.
        /// </summary>
        public DelegateCommand NavigateToQrCode { get; set; }

        /// <summary>
        /// Navigates to the QR page with the full order. Unlike V2, it sends no analytics event.
        /// </summary>
        private void NavigateToAccount()
        {
            // Uses the same "OrderSelected" key that OnNavigatedTo reads. If the command fires
            // before any order arrived, a null order is passed along.
            var navigationParams = new NavigationParameters { { "OrderSelected", OrderSelected } };

            // The returned task is dropped, so a failed navigation to the QR page goes unnoticed
            // here.
            _navigationService.NavigateAsync("ExpensesDetailQRPage", navigationParams);
        }
        /// <summary>
        /// Nothing is cleared on leaving, so every field keeps the last order's values until the
        /// next OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        /// <summary>
        /// Both blocks test the same parameter. An exception in inicializar skips the QR setup and
        /// is only logged.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // One try covers both blocks. A failure at any step leaves the fields set up to that
            // point and skips the rest.
            try
            {
                // When the parameter is null, neither block runs and every field keeps its
                // previous value.
                if (parameters["OrderSelected"] != null)
                {
                    // A value that is not a PedidoPremio throws InvalidCastException here, which
                    // the catch below handles.
                    OrderSelected = (PedidoPremio)parameters["OrderSelected"];

                    inicializar();
                }
                // The parameter has not changed, so this test passes exactly when the first one
                // did. In practice, this block runs only when inicializar returned without
                // throwing.
                if (parameters["OrderSelected"] != null)
                {
                    // Assigns the same object again, so it has no effect on OrderSelected.
                    OrderSelected = (PedidoPremio)parameters["OrderSelected"];
                    // Set before the call below. If CodigoQR is null, CodigoQrB is already null,
                    // ToString throws, and RedencionVisible stays false.
                    CodigoQrB = OrderSelected.CodigoQR;
                    // This depends on the V2 page's static Instance even in this older view model,
                    // so that page must exist when this runs or a NullReferenceException goes to
                    // the catch.
                    ExpensesDetailPageV2.Instance.inicializar(OrderSelected.CodigoQR.ToString());
                    // This is the only place RedencionVisible becomes true. Until a navigation
                    // completes this block, both redemption flags keep their default false.
                    RedencionVisible = true;
                    // RedencionNoVisible is kept as the inverse of RedencionVisible.
                    RedencionNoVisible = !RedencionVisible;
                }
            }
            catch (Exception e)
            {
                // The exception is written to the console only and is not rethrown, so the caller
                // never sees it.
                System.Console.WriteLine(e);
                // The app popup is hidden on any failure in this method, whether or not this
                // method showed it.
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Every property below follows the same pattern: SetProperty stores the value and raises
        /// PropertyChanged only when it differs from the current one.
        /// </summary>
        private bool _IsVisibleFechaEstado;
        public bool IsVisibleFechaEstado
        {
            get
            {
                return _IsVisibleFechaEstado;
            }

            set
            {
                SetProperty(ref _IsVisibleFechaEstado, value);
            }
        }

        /// <summary>
        /// Default is DateTime.MinValue until inicializar runs.
        /// </summary>
        private DateTime _FechaEstado;
        public DateTime FechaEstado
        {
            get
            {
                return _FechaEstado;
            }

            set
            {
                SetProperty(ref _FechaEstado, value);
            }
        }

        /// <summary>
        /// Read together with RedencionNoVisible, its inverse. OnNavigatedTo sets both as a pair.
        /// </summary>
        private bool _RedencionVisible;
        public bool RedencionVisible
        {
            get
            {
                return _RedencionVisible;
            }

            set
            {
                SetProperty(ref _RedencionVisible, value);
            }
        }

        private bool _RedencionNoVisible;
        public bool RedencionNoVisible
        {
            get
            {
                return _RedencionNoVisible;
            }

            set
            {
                SetProperty(ref _RedencionNoVisible, value);
            }
        }

        /// <summary>
        /// Starts false, so the shipping block stays hidden until inicializar checks the program.
        /// </summary>
        private bool _VisibleDatosEnvio;
        public bool VisibleDatosEnvio
        {
            get
            {
                return _VisibleDatosEnvio;
            }

            set
            {
                SetProperty(ref _VisibleDatosEnvio, value);
            }
        }

        private bool _IsVisibleValorDinero;
        public bool IsVisibleValorDinero
        {
            get
            {
                return _IsVisibleValorDinero;
            }

            set
            {
                SetProperty(ref _IsVisibleValorDinero, value);
            }
        }

        /// <summary>
        /// Double and double are the same type, so the field and property types match.
        /// </summary>
        private Double _ValorEnDinero;
        public double ValorEnDinero
        {
            get
            {
                return _ValorEnDinero;
            }

            set
            {
                SetProperty(ref _ValorEnDinero, value);
            }
        }

        private string _Observaciones;
        public string Observaciones
        {
            get
            {
                return _Observaciones;
            }

            set
            {
                SetProperty(ref _Observaciones, value);
            }
        }
        private string _Direccion;
        public string Direccion
        {
            get
            {
                return _Direccion;
            }

            set
            {
                SetProperty(ref _Direccion, value);
            }
        }

        private string _CompleteEstado;
        public string CompleteEstado
        {
            get
            {
                return _CompleteEstado;
            }

            set
            {
                SetProperty(ref _CompleteEstado, value);
            }
        }

        private string _Estado;
        public string Estado
        {
            get
            {
                return _Estado;
            }

            set
            {
                SetProperty(ref _Estado, value);
            }
        }

        /// <summary>
        /// Holds the raw QR code text. It is set only in the second block of OnNavigatedTo.
        /// </summary>
        private string _CodigoQrB;
        public string CodigoQrB
        {
            get
            {
                return _CodigoQrB;
            }

            set
            {
                SetProperty(ref _CodigoQrB, value);
            }
        }

        /// <summary>
        /// DateTime.MinValue here means no delivery date, and IsVisibleFechaEntrega controls
        /// whether it is shown.
        /// </summary>
        private DateTime _FechaEntrega;
        public DateTime FechaEntrega
        {
            get
            {
                return _FechaEntrega;
            }

            set
            {
                SetProperty(ref _FechaEntrega, value);
            }
        }

        /// <summary>
        /// Same convention as FechaEntrega: DateTime.MinValue marks a missing dispatch date.
        /// </summary>
        private DateTime _FechaDespacho;
        public DateTime FechaDespacho
        {
            get
            {
                return _FechaDespacho;
            }

            set
            {
                SetProperty(ref _FechaDespacho, value);
            }
        }

        /// <summary>
        /// Holds the order id as text. This class only shows it and never uses it in a call.
        /// </summary>
        private string _IDTransaccion;
        public string IDTransaccion
        {
            get
            {
                return _IDTransaccion;
            }

            set
            {
                SetProperty(ref _IDTransaccion, value);
            }
        }

        private string _Fecha;
        public string Fecha
        {
            get
            {
                return _Fecha;
            }

            set
            {
                SetProperty(ref _Fecha, value);
            }
        }

        private string _Cantidad;
        public string Cantidad
        {
            get
            {
                return _Cantidad;
            }

            set
            {
                SetProperty(ref _Cantidad, value);
            }
        }

        /// <summary>
        /// Text form of the redeemed points, copied once per navigation.
        /// </summary>
        private string _PuntosRedimidos;
        public string PuntosRedimidos
        {
            get
            {
                return _PuntosRedimidos;
            }

            set
            {
                SetProperty(ref _PuntosRedimidos, value);
            }
        }

        private string _Nombre;
        public string Nombre
        {
            get
            {
                return _Nombre;
            }

            set
            {
                SetProperty(ref _Nombre, value);
            }
        }

        /// <summary>
        /// Already formatted with group separators, so the view should bind it as text rather than
        /// format it again.
        /// </summary>
        private string _PuntosXUnidad;
        public string PuntosXUnidad
        {
            get
            {
                return _PuntosXUnidad;
            }

            set
            {
                SetProperty(ref _PuntosXUnidad, value);
            }
        }

        /// <summary>
        /// Holds the point-type label with a trailing ": ", not a number.
        /// </summary>
        private string _Unidad;
        public string Unidad
        {
            get
            {
                return _Unidad;
            }

            set
            {
                SetProperty(ref _Unidad, value);
            }
        }

        /// <summary>
        /// Copied straight from the order. This class does not check or load the image.
        /// </summary>
        private string _ImagenPremio;
        public string ImagenPremio
        {
            get
            {
                return _ImagenPremio;
            }

            set
            {
                SetProperty(ref _ImagenPremio, value);
            }
        }

        /// <summary>
        /// Comes from the order model, which decides visibility. This class never works it out from
        /// FechaDespacho.
        /// </summary>
        private bool _IsVisibleFechaDespacho;
        public bool IsVisibleFechaDespacho
        {
            get
            {
                return _IsVisibleFechaDespacho;
            }

            set
            {
                SetProperty(ref _IsVisibleFechaDespacho, value);
            }
        }

        /// <summary>
        /// Comes from the order model in the same way. It is the only thing that keeps a
        /// DateTime.MinValue FechaEntrega off screen.
        /// </summary>
        private bool _IsVisibleFechaEntrega;
        public bool IsVisibleFechaEntrega
        {
            get
            {
                return _IsVisibleFechaEntrega;
            }

            set
            {
                SetProperty(ref _IsVisibleFechaEntrega, value);
            }
        }
    }
}
