/*
 * Names the glyphs of an icon font. Each constant is a one-character string holding a code point
 * in the Unicode Private Use Area, where the icon font places its glyphs. It is meant to be set as
 * the text of a control that renders with that font. The names describe what the glyph shows, not
 * where it is used.
 */
namespace NorleTro.Font
{
    /// <summary>
    /// All members are const, so they can be used in XAML static references, attribute arguments
    /// and switch cases. A changed value reaches other assemblies only when those assemblies are
    /// rebuilt.
    /// </summary>
    public static class IconFont
    {
        public const string IconoHome = "\ue956";
        public const string IconoMispuntos = "\ue934";
        public const string IconoMisRedenciones = "\ue92a";
        public const string IconoCambiarClave = "\ue979";
        public const string IconoActualizarDatos = "\ue929";
        public const string IconoMisTransacciones = "\ue928";
        public const string IconoCompartir = "\ue943";
        public const string IconoBusqueda = "\ue93c";
        public const string IconoEliminar = "\ue938";
        public const string IconoFiltro = "\ue94e";
        public const string IconoRecarga = "\ue983";
        public const string IconoAgua = "\ue97f";
        public const string IconoLuz = "\ue982";
        public const string IconoGas = "\ue981";
        public const string IconoTelefonia = "\ue980";
        public const string IconoTelevision = "\ue91a";
        public const string IconoPagoServicios = "\ue901";
        public const string IconoDescargar = "\ue949";
        public const string IconoCelular = "\ue900";
        public const string IconoCerrar = "\ue965";
        public const string IconoCamara = "\ue97e";
        public const string IconoMicrofono = "\ue998";
        public const string IconoGaleria = "\ue99d";
        public const string IconoStop = "\ue991";
        public const string IconoPlay = "\ue99b";
        public const string IconoVideo = "\ue96b";
        public const string IconoRegalo = "\ue90b";
        public const string IconoEncuesta = "\ue95c";
        public const string IconoPesos = "\ue995";
        public const string IconoCarroEntrega = "\ue999";
        public const string CircledInfo = "\ue98e";
        public const string VCard = "\ue985";
        public const string IconoEye = "\ue98b";
        public const string IconoEyeOff = "\ue98a";
        public const string IconoUser = "\ue961";
        public const string IconoKey = "\ue98f";
        public const string IconoLinternaEncendida = "\ue9a0";
        public const string IconoLinternaApagada = "\ue9a4";
        public const string IconoTeclado = "\ue99f";
        public const string IconoFecha = "\ue96e";
        public const string IconoTipo = "\ue9a3";
        public const string IconoOrigen = "\ue9a1";
        public const string IconoPuntos = "\ue993";
        /// <summary>
        /// Same value as IconoPesos; changing one leaves the other unchanged.
        /// </summary>
        public const string IconoDinero = "\ue995";
        public const string IconoCodigoExterno = "\ue9a2";
        public const string IconoFlechaArriba = "\ue99a";
        public const string IconoFlechaAbajo = "\ue9a7";
        public const string IconoGrabar = "\ue997";
        public const string IconoTrianguloArriba = "\ue951";
        public const string IconoTrianguloAbajo = "\ue950";

    }
}
