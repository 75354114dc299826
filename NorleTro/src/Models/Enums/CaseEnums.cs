namespace NorleTro.Models.Enums
{
    /// <summary>
    /// Groups the enums used by the app; the class itself holds no data.
    /// </summary>
    public partial class CaseEnums
    {
        public CaseEnums()
        {
        }

       
        /// <summary>
        /// Values 0 to 4 choose the media source and capture mode.
        /// </summary>
        public enum CargaRecursos
        {
            FotoGaleria = 0,
            FotoCamara = 1,
            VideoGalera = 2,
            VideoCamara = 3,
            GrabarAudio = 4
        }
       
        /// <summary>
        /// Values are not sequential (9, 6, 99), so mapping them by position or range gives wrong
        /// states.
        /// </summary>
        public enum EstadosMisiones
        {
            /// <summary>Estado Nuevo de la misión</summary>
            NUEVO = 0,
            /// <summary>Estado Activo de la misión</summary>
            ACTIVO = 1,
            /// <summary>Estado rechazado de la misión</summary>
            RECHAZADO = 99,
            /// <summary>Estado Inactivo de la misión</summary>
            INACTIVO = 9,
            /// <summary>Estado cerrado de la misión</summary>
            CERRADO = 6
        }

        /// <summary>
        /// Identifies which screen opened the terms popup.
        /// </summary>
        public enum InvokerPopUp_TerminosContrasenia
        {
            Main,Beneficios,Comprar
        }
        /// <summary>
        /// Identifies which flow opened the code typing popup.
        /// </summary>
        public enum InvokerPopUp_TypingCode
        {
            ScanCode, TransferPoints
        }
        /// <summary>
        /// Numeric values are sent as the sort id; 4 and 5 are skipped, so the values must stay as
        /// written.
        /// </summary>
        public enum OrdenamientoPremios
        {
            Puntos_Mayor_Menor=0,
            Puntos_Menor_Mayor=1,
            Nombre_AZ=2,
            Nombre_ZA=3,
            Aleatorio=6
        }

        /// <summary>
        /// Enumeración que contiene las páginas de la plataforma web que pueden ser invocadas
        /// </summary>
        public enum Paginas
        {
            /// <summary>Inicio</summary>
            INICIO = 913,
            /// <summary>Mis datos</summary>
            MISDATOS = 914,
            /// <summary>Mi cuenta</summary>
            MICUENTA = 915,
            /// <summary>Noticias</summary>
            NOTICIAS = 916,
            /// <summary>Catálogo</summary>
            CATALOGO = 917,
            /// <summary>Misiones</summary>
            MISIONES = 918,
            /// <summary>Contactenos</summary>
            CONTACTENOS = 919,
            /// <summary>Notificaciones</summary>
            NOTIFICACIONES = 920,
            /// <summary>Facturas</summary>
            FACTURAS = 921,
            /// <summary>Tracking</summary>
            TRACKING = 1064,
            /// <summary>
            /// These values are page ids the service expects, not a sequence; they must match the
            /// server's ids exactly.
            /// </summary>
            SCANNER=944,
            PUNTOSPORDINERO=967,
            PAGOSERVICIOS=961,
            TRANSFERENCIAPUNTOS=965

        }
    }
}
