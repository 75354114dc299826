/*
 * Models one activity within a mission and derives the values a view binds to. The activity type
 * gives an icon glyph and an icon name, the account's activity state gives fill and text colors,
 * and LstBeneficios gives the benefit text and images. Every derived property is recomputed on
 * each read from the settable ids and lists. Changing IdTipoMision, CuentaActividadIdEstado,
 * IdActividad or LstBeneficios therefore changes what the next read returns. Colors come from the
 * running application's resource dictionary, so those getters only work once Application.Current
 * is set and holds the named keys.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class MissionActivity
    {
        public int IdMision { get; set; }
        public int IdActividad { get; set; }
        public int OrdenEjecucion { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionParaUsuario { get; set; }
        public int IdTipoMision { get; set; }

        /// <summary>
        /// Casts the stored int to TipoMisionActividad. TomarFoto and TomarFotoReconocimiento share
        /// one glyph. Any type without a case, including an id outside the enum, gives an empty
        /// string.
        /// </summary>
        public string IconoMision
        {
            get
            {
                switch ((TipoMisionActividad)IdTipoMision)
                {
                    case TipoMisionActividad.TomarFoto:
                        return "\uE97E";
                    case TipoMisionActividad.ResponderEncuesta:
                        return "\uE95C";
                    case TipoMisionActividad.TomarFotoReconocimiento:
                        return "\uE97E";
                    case TipoMisionActividad.TomaAudio:
                        return "\uE998";
                    case TipoMisionActividad.TomaVideo:
                        return "\uE997";
                    default:
                        return "";
                }
            }
        }

        public string FechaInicioActividad { get; set; }
        public string FechaFinActividad { get; set; }
        public string FechaInicioCalificacion { get; set; }
        public string FechaFinCalificacion { get; set; }
        public int NoMinEventosAprobados { get; set; }
        public int NoMaxEventosPermitidos { get; set; }
        public int NoMesesGuardarRecurso { get; set; }
        public string MsgConfirmacionEventoRealizado { get; set; }
        public int MisionActividadIdEstado { get; set; }
        public string MisionActividadEstado { get; set; }
        public int CuentaActividadIdEstado { get; set; }
        public string CuentaActividadEstado { get; set; }
        public string CuentaActividadEstadoUrl { get; set; }
        public string TituloInstrucciones { get; set; }
        public string TituloPremio { get; set; }
        public string CuentaActividadCausalCalificacion { get; set; }
        public int CuentaActividadIdCausalCalificacion { get; set; }
        /// <summary>
        /// List of ActivityResource items for this activity; no member of this class reads it.
        /// </summary>
        public List<ActivityResource> lstActividadesRecursosInformativos { get; set; }
        public List<Beneficio> LstBeneficios { get; set; }

        /// <summary>
        /// The first benefit whose IDActividad equals this activity's id supplies the text. The
        /// result is null when LstBeneficios is null or no entry matches. Example: with benefits
        /// for activities 4 and 7 and IdActividad 7, the DescripcionBeneficio of the entry for 7 is
        /// returned.
        /// </summary>
        public string Beneficio => LstBeneficios == null ? null : (from b in LstBeneficios
                                    where b.IDActividad == IdActividad
                                    select b.DescripcionBeneficio).FirstOrDefault();

        /// <summary>
        /// Same lookup as Beneficio, returning the matched benefit's ImagenURL. The list is scanned
        /// again on every read.
        /// </summary>
        public string ImagenURL => LstBeneficios == null ? null : (from b in LstBeneficios
                                    where b.IDActividad == IdActividad
                                    select b.ImagenURL).FirstOrDefault();


        /// <summary>
        /// Same lookup again, for ImagenBeneficio. The three properties agree on which entry they
        /// use because each takes the first match in list order.
        /// </summary>
        public string ImagenBeneficio => LstBeneficios == null ? null : (from b in LstBeneficios
                                            where b.IDActividad == IdActividad
                                            select b.ImagenBeneficio).FirstOrDefault();

        /// <summary>
        /// Background color for the account's state. Only Aceptada, Validacion, Proceso and
        /// Rechazada have their own resource key; every other id, including Disponible and
        /// No_Disponible, falls to NoDisponibleColor. The cast requires each resource to be a
        /// Color, and a missing key makes the getter fail.
        /// </summary>
        public Color MisionActivityEstadoStyle
        {
            get
            {
                switch (CuentaActividadIdEstado)
                {
                    case (int)EstadoActividadBonificacion.Aceptada:
                        return (Color)Application.Current.Resources["AceptadaColor"];
                    case (int)EstadoActividadBonificacion.Validacion:
                        return (Color)Application.Current.Resources["EnValidacionColor"];
                    case (int)EstadoActividadBonificacion.Proceso:
                        return (Color)Application.Current.Resources["ProcesoColor"];
                    case (int)EstadoActividadBonificacion.Rechazada:
                        return (Color)Application.Current.Resources["RechazadaColor"];
                    default:
                        return (Color)Application.Current.Resources["NoDisponibleColor"];
                }
            }
        }

        /// <summary>
        /// Text-color counterpart of MisionActivityEstadoStyle. It uses the same state ids, with
        /// keys ending in ColorTexto. A state added to one switch needs a matching case and key
        /// here to keep fill and text colors aligned.
        /// </summary>
        public Color ColorEstadoTexto
        {
            get
            {
                switch (CuentaActividadIdEstado)
                {
                    case (int)EstadoActividadBonificacion.Aceptada:
                        return (Color)Application.Current.Resources["AceptadaColorTexto"];
                    case (int)EstadoActividadBonificacion.Validacion:
                        return (Color)Application.Current.Resources["EnValidacionColorTexto"];
                    case (int)EstadoActividadBonificacion.Proceso:
                        return (Color)Application.Current.Resources["ProcesoColorTexto"];
                    case (int)EstadoActividadBonificacion.Rechazada:
                        return (Color)Application.Current.Resources["RechazadaColorTexto"];
                    default:
                        return (Color)Application.Current.Resources["NoDisponibleColorTexto"];
                }
            }
        }

        /// <summary>
        /// Icon name from the type id and the state. It switches on TipoMisionActividad, the
        /// same enum that IconoMision casts to.
        /// </summary>
        public string ImageActivity
        {            
            get 
            {
                // For survey activities, Validacion, Proceso and any unknown state all reach the
                // default, which returns the validation icon. Example: state Disponible returns
                // iconEncuestaDisponible.
                switch (IdTipoMision)
                {
                    case (int)TipoMisionActividad.ResponderEncuesta:

                        switch (CuentaActividadIdEstado)
                        {
                            case (int)EstadoActividadBonificacion.Aceptada:
                                return "iconEncuestaAceptada";
                            case (int)EstadoActividadBonificacion.Disponible:
                                return "iconEncuestaDisponible";
                            case (int)EstadoActividadBonificacion.Rechazada:
                                return "iconEncuestaRechazado";
                            case (int)EstadoActividadBonificacion.No_Disponible:
                                return "iconEncuestaNodisponible";
                            default:
                                return "iconEncuestaValidacion";
                        }

                    // For photo activities, No_Disponible, Proceso and unknown states return
                    // iconFotoNodisponible.
                    case (int)TipoMisionActividad.TomarFoto:

                        switch (CuentaActividadIdEstado)
                        {
                            case (int)EstadoActividadBonificacion.Aceptada:
                                return "iconFotoAceptada";
                            case (int)EstadoActividadBonificacion.Disponible:
                                return "iconFotoDisponible";
                            case (int)EstadoActividadBonificacion.Rechazada:
                                return "iconFotoRechazado";
                            case (int)EstadoActividadBonificacion.Validacion:
                                return "iconFotoValidacion";
                            default:
                                return "iconFotoNodisponible";
                        }
                    // Video activities use the same photo icon names and the same state mapping as
                    // TomarFoto. For example, a video in state Aceptada returns iconFotoAceptada.
                    case (int)TipoMisionActividad.TomaVideo:

                        switch (CuentaActividadIdEstado)
                        {
                            case (int)EstadoActividadBonificacion.Aceptada:
                                return "iconFotoAceptada";
                            case (int)EstadoActividadBonificacion.Disponible:
                                return "iconFotoDisponible";
                            case (int)EstadoActividadBonificacion.Rechazada:
                                return "iconFotoRechazado";
                            case (int)EstadoActividadBonificacion.Validacion:
                                return "iconFotoValidacion";
                            default:
                                return "iconFotoNodisponible";
                        }
                    // Every other type also gets the photo icon set, including audio, recognition
                    // photos and unknown ids.
                    default:

                        switch (CuentaActividadIdEstado)
                        {
                            case (int)EstadoActividadBonificacion.Aceptada:
                                return "iconFotoAceptada";
                            case (int)EstadoActividadBonificacion.Disponible:
                                return "iconFotoDisponible";
                            case (int)EstadoActividadBonificacion.Rechazada:
                                return "iconFotoRechazado";
                            case (int)EstadoActividadBonificacion.Validacion:
                                return "iconFotoValidacion";
                            default:
                                return "iconFotoNodisponible";
                        }
                }

            }
        }
        public void ToStringAll()
        {
        }
    }
}
