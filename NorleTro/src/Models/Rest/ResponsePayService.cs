/*
 * Pay-service response bound to the UI through Prism's BindableBase. Only NumeroReferencia,
 * ValorServicio, PuntosSolicitados, PuntosDisponibles, NombreServicio, IDPedido and CodigoPago
 * raise change notifications. SetProperty notifies only when the new value differs from the stored
 * one. All other members are plain auto-properties, so changing them does not refresh bound views.
 */
using Prism.Mvvm;

namespace NorleTro.Models.Rest
{
    public class ResponsePayService:BindableBase
    {
        public string CodigoProductoExterno { get; set; }
        /// <summary>
        /// Backing field for NumeroReferencia; assign through the property so listeners are
        /// notified.
        /// </summary>
        string _numeroReferencia;

        public string NumeroReferencia
        {
            get { return _numeroReferencia; }
            set { SetProperty(ref _numeroReferencia, value); }
        }
        public string DataExtra { get; set; }
        /// <summary>
        /// This backing field is public. Writing it directly skips SetProperty, so views bound to
        /// ValorServicio are not told. The same holds for the other public underscore fields below.
        /// </summary>
        public double _valorServicio;

        public double ValorServicio
        {
            get { return _valorServicio; }
            set { SetProperty(ref _valorServicio, value); }
        }
        public string CodigoError { get; set; }
        public double _puntosSolicitados;

        public double PuntosSolicitados
        {
            get { return _puntosSolicitados; }
            set { SetProperty(ref _puntosSolicitados, value); }
        }
        public double _puntosDisponibles;

        public double PuntosDisponibles
        {
            get { return _puntosDisponibles; }
            set { SetProperty(ref _puntosDisponibles, value); }
        }
        public string NombrePunto { get; set; }
        public int IDCuenta { get; set; }
        public int IDPremio { get; set; }
        public int IDPersonaCuenta { get; set; }
        public int IDPersonaAutenticada { get; set; }
        public int IDCampana { get; set; }
        public int IDCatalogo { get; set; }
        public int IDPunto { get; set; }
        /// <summary>
        /// Public backing field of NombreServicio; set the property, not this field, so views
        /// update.
        /// </summary>
        public string _nombreServicio;
        public string NombreServicio
        {
            get { return _nombreServicio; }
            set { SetProperty(ref _nombreServicio, value); }
        }
        public int IDPrograma { get; set; }
        /// <summary>
        /// IDPedido is a string here, while ResponseRedencion and Pedidos hold it as an int.
        /// </summary>
        public string _iDPedido;

        public string IDPedido
        {
            get { return _iDPedido; }
            set { SetProperty(ref _iDPedido, value); }
        }
        string _codigoPago;

        public string CodigoPago
        {
            get { return _codigoPago; }
            set { SetProperty(ref _codigoPago, value); }
        }
        /// <summary>
        /// From here on the members are plain auto-properties without change notification.
        /// </summary>
        public int IDTipoEquipoOrigen { get; set; }
        public int IDClasePremio { get; set; }
        public string Celular { get; set; }
        public string Operador { get; set; }
        public string Mensaje { get; set; }
    }
}
