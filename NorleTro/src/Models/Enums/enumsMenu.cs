namespace NorleTro.Models.Enums
{
    /// <summary>
    /// Home menu entries by IDMenu, the ids MenusAcceso draws its icons by.
    /// </summary>
    public enum enumsMenu
    {
        Noticias = 916,
        Misiones = 918,
        Contactenos = 919,
        Notificaciones = 920,
        ConsultarFacturas = 921,
        EscanearQR = 944,
        PagoServicios = 961,
        EscanearTransferir = 965,
        CambioPtsXDinero = 967,
        VerMas = 1064
    }

    public class enumsMenus
    {
        /// <summary>
        /// Entries of the "redeem your points" hub by IDMenu. The catalog (917) opens as the urban
        /// wall; the hub itself has no id in the code and takes -1, the menu drawn with the points
        /// icon.
        /// </summary>
        public enum OperacionesPermitidas
        {
            MuroUrbano = 917,
            Novedades = 916,
            Misiones = 918,
            Contacto = 919,
            Notificaciones = 920,
            Recibos = 921,
            EscanerCodigosPago = 944,
            PagarServiciosPublicos = 961,
            TransferirPuntos = 965,
            CambiarPuntosPorDinero = 967,
            RedimirTusPuntos = -1
        }
    }
}
