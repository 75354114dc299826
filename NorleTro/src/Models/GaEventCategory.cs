/*
 * Defines fixed category labels used for event tracking. Each static property returns the same
 * Spanish literal on every read. Entries for one flow share a prefix: the invoice scanning flow
 * goes through scan, photo confirmation, successful send and invoice detail, and registration has
 * steps 1 and 2. Changing a literal changes the text sent under that category, so earlier and
 * later events will no longer share one label.
 */
namespace NorleTro.Models
{
    public class GaEventCategory
    {
        /// <summary>
        /// These are expression-bodied, read-only properties rather than const fields, so they
        /// cannot be used where a compile-time constant is required.
        /// </summary>
        public static string MensajeAdvertencia => "Mensaje de advertencia";
        public static string Login => "Login";
        public static string BillsEscanear => "Despliegue Escanear facturas";
        public static string SaveBillsEscanear => "Despliegue Escanear facturas- confirmar foto";
        public static string SaveBillsAceptar => "Despliegue Escanear facturas- envío exitosos";
        public static string BillsDetalleFactura => "Despliegue Escanear facturas- Detalle factura";
        public static string Summary => "Despliegue Resumen de puntos";
        public static string Profile => "Despliegue Mi cuenta";
        public static string RecuperarContrasena => "Recuperar Contraseña";
        public static string DespliegueRegistro => "Despliegue Registro";
        public static string DespliegueRegistroPaso1 => "Despliegue Registro Paso 1";
        public static string DespliegueRegistroPaso2 => "Despliegue Registro Paso 2";
        public static string DespliegueCategoriaRedenciones => "Despliegue Categorías de Redención";
        public static string DespliegueHeader => "Despliegue Header";
        public static string DespliegueHomeMisiones => "Despliegue Home de Misiones";
        public static string DespliegueDetalleMisiones => "Despliegue Detalle de Misiones";
        public static string DespliegueActividadMisiones => "Despliegue Actividad de Misiones";
        public static string Home => "Home";
        public static string EscanearQR => "Escanear QR";
        public static string ServiciosPublicosHome => "Pagar Servicios Publicos";
        public static string CambioPuntosxDinero => "Cambiar puntos por dinero";
    }
}
