/*
 * Holds the program configuration the app receives: feature switches, URLs for terms and policies,
 * contact numbers, redemption limits, login and identity-check settings, available menus and OAuth
 * providers. Most flags and counts have explicit false or 0 defaults, so a field missing from a
 * payload reads as disabled or zero. The strings, the menu list and the provider array have no
 * initializer and stay null. ToStringAll gives a one-line summary of the program name, its two ids
 * and the two conditions URLs.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class Program
    {
        public bool ActualizarTyC { get; set; } = false;
        public bool RequiereActualizarClave { get; set; } = false;
        /// <summary>
        /// No initializer, so this stays null until assigned.
        /// </summary>
        public List<MenusAcceso> MenusAcceso { get; set; }
        public string MensajeCalificacionTienda { get; set; }
        public bool SolicitaCalificacionTienda { get; set; } = false;
        public string Programa { get; set; }
        public int IdPrograma { get; set; } = 0;
        public int IdTipoPersona { get; set; } = 0;
        public string Descripcion { get; set; }
        public string UrlTerminosCondicionesApp { get; set; }
        public string UrlCondicionesProgramaApp { get; set; }
        public string URLPoliticasDivulgacionApp { get; set; }
        public bool IsvisibleURLPoliticasDivulgacionApp { get; set; } = false;
        public string HomeDefault { get; set; }
        public string URLTyCCatalogo { get; set; }
        public long IDEmpresaPromotoraPpal { get; set; } = 0;
        public string UrlRecursoAyuda { get; set; }
        public int IntentosReenvioMensajesPassword { get; set; } = 0;
        public bool PermiteActualizarDatosIdentificacion { get; set; } = false;
        public bool PermiteActualizarDatosBasicos { get; set; } = false;
        public bool PermiteActualizarDirecciones { get; set; } = false;
        public bool PermiteActualizarDatosContacto { get; set; } = false;
        public bool RequiereActualizarInfoPersona { get; set; } = false;
        public bool EsMultiPais { get; set; } = false;
        public bool iOSPruebaTienda { get; set; } = false;
        public bool PermiteLoginConCodigo { get; set; } = false;
        public string MensajeErrorReenvioMensajesPassword { get; set; }
        public string InfoAppCerrada { get; set; }
        public bool RequiereRespuestaAPreguntaDeSeguridad { get; set; } = false;
        public bool RequierePreguntasParaRedemir { get; set; } = false;
        /// <summary>
        /// Identity validation is set by two counts: the number of questions asked and the minimum
        /// number of correct answers. Both default to 0.
        /// </summary>
        public int ValidacionIdentidadNoPreguntas { get; set; } = 0;
        public int ValidacionIdentidadNoMinimoRptasCorrectas { get; set; } = 0;
        public bool RequiereCuestionarioActivarUsuario { get; set; } = false;
        public bool TieneResumenDePuntos { get; set; } = false;
        public string NumeroCallCenterBta { get; set; }
        public string NumeroCallCenterPais { get; set; }
        public int AppIdPaginaInicial { get; set; } = 0;
        public bool AppEsCerrada { get; set; } = false;
        public bool IsVisibleActualizarVersionApp { get; set; } = false;
        public bool AccesoRedesSociales { get; set; } = false;
        public bool HabilitarCanjePtsXDinero { get; set; } = false;
        public bool MostrarWelcomeKit { get; set; } = false;
        public OAuthProvider[] OAuthProviders { get; set; }
        public string App_InfoCalendarioRedencion { get; set; }
        public string ActualizarVersionApp { get; set; }
        public bool PermiteRegistroPlataforma { get; set; } = false;
        public bool PermitirCantidadEnRedencion { get; set; } = false;
        public bool IDActualizarDatos { get; set; } = false;
        public int CantidadMaximaEnRedencion { get; set; } = 0;
        /// <summary>
        /// IdPais and MaximoItemsRedencion have no initializer but still start at 0, the int
        /// default, the same as the fields set explicitly.
        /// </summary>
        public int IdPais { get; set; }
        public bool RegistroSolicitaCedula { get; set; } = false;
        public int MaximoItemsRedencion { get; set; }
        public string MensajeErrorMaximoItemsRedencion { get; set; }
        public double PorcentajePagoEnPuntos { get; set; } = 0;
        public bool MostrarOnboarding { get; set; } = false;
        public bool AutorizadorDeCodigoParaActualizarDatos { get; set; } = false;
        public bool AutorizadorDeCodigoParaRecuperarContraseña { get; set; } = false;
        public bool AutorizadorDeCodigoParaRedimirPremio { get; set; } = false;
        public bool MostrarBuscador { get; set; } = false;
        public bool MostrarArticulosParaTi { get; set; } = false;
        public bool RegistrarSalesManago { get; set; } = false;
        public bool RecaptchaVisible { get; set; } = false;
        public int MaximoIntentosLogin { get; set; } = 0;
        public int IDOrdenamientoPremios { get; set; } = 0;

        public string ToStringAll()
        {
            // Concatenation turns a null string into empty text. A program with no name and unset
            // ids therefore gives a line starting "Programa:  IDPrograma: 0", with two spaces
            // after the colon.
            return "Programa: " + Programa + " IDPrograma: " + IdPrograma + " IDTipoPersona: " + IdTipoPersona + " URLTerminosCondicionesApp: " + UrlTerminosCondicionesApp + " URLCondicionesProgramaApp: " + UrlCondicionesProgramaApp;
        }
    }
}
