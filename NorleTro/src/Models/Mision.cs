/*
 * Describes one mission: its activity dates, texts, state, five activity flags and colors, and
 * lists of activities, resources and benefits. Estado and ColorEstado both cast IdEstado to
 * CaseEnums.EstadosMisiones and switch over the same five states, so any state added to one switch
 * must be added to the other. Beneficio and ImagenBeneficio look in LstBeneficios for the entry
 * whose IDActividad is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Models.Enums;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public partial class Mision
    {
        public int IdMision { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaInicioActividades { get; set; }
        public DateTime FechaFinActividades { get; set; }
        /// <summary>
        /// Unlike the activity dates above, the benefit-assignment dates are plain strings and are
        /// not parsed here.
        /// </summary>
        public string FechaInicioAsignaBeneficios { get; set; }
        public string FechaFinAsignaBeneficios { get; set; }
        public string DescripcionParaUsuario { get; set; }
        public int IdEstado { get; set; }
        public string Estado
        {
            get
            {
                // Casting an unknown number to the enum does not fail. It simply matches no case,
                // so the label becomes an empty string.
                switch ((CaseEnums.EstadosMisiones)IdEstado)
                {
                    case CaseEnums.EstadosMisiones.NUEVO:
                        return "NUEVO";

                    case CaseEnums.EstadosMisiones.ACTIVO:
                        return "ACTIVO";

                    case CaseEnums.EstadosMisiones.RECHAZADO:
                        return "RECHAZADO";

                    case CaseEnums.EstadosMisiones.INACTIVO:
                        return "INACTIVO";

                    case CaseEnums.EstadosMisiones.CERRADO:
                        return "CERRADO";                        

                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Each of the five states maps to a fixed hex color; keep these cases in step with the
        /// labels in Estado.
        /// </summary>
        public Color ColorEstado
        {
            get
            {
                switch ((CaseEnums.EstadosMisiones)IdEstado)
                {
                    case CaseEnums.EstadosMisiones.NUEVO:
                        return Color.FromHex("#ffffff");

                    case CaseEnums.EstadosMisiones.ACTIVO:
                        return Color.FromHex("#FFEF71");

                    case CaseEnums.EstadosMisiones.RECHAZADO:
                        return Color.FromHex("#F77878");

                    case CaseEnums.EstadosMisiones.INACTIVO:
                        return Color.FromHex("#E9E9E9");

                    case CaseEnums.EstadosMisiones.CERRADO:
                        return Color.FromHex("#7CEA61");

                    default:
                        return Color.FromHex("");
                }
            }
        }

        /// <summary>
        /// MisionEstado is a separate stored string; it is not computed from IdEstado like Estado
        /// is.
        /// </summary>
        public string MisionEstado { get; set; }
        public int IdCluster { get; set; }
        public int IdSegmento2 { get; set; }
        public string TituloComoFunciona { get; set; }
        public string TituloPremios { get; set; }
        public string TituloActividades { get; set; }
        public string MenuImage { get; set; }
        /// <summary>
        /// Returns the first benefit with IDActividad 0, or null when LstBeneficios is null or has
        /// no such entry. The ?. operator ends the whole chain early on a null list.
        /// </summary>
        public string Beneficio => LstBeneficios?.Where(b => b.IDActividad == 0).Select(b => b.NombreBeneficio).FirstOrDefault();


        /// <summary>
        /// Uses the same lookup as Beneficio, but ?? turns a missing list or entry into an empty
        /// string, so this property never returns null.
        /// </summary>
        public string ImagenBeneficio => LstBeneficios?.Where(b => b.IDActividad == 0).Select(b => b.ImagenURL).FirstOrDefault() ?? "";
        /// <summary>
        /// These five flags and the colors below are plain settable properties. Nothing in this
        /// class derives them from LstActividades, so they must be set alongside it.
        /// </summary>
        public bool Actividad1 { get; set; }
        public bool Actividad2 { get; set; }
        public bool Actividad3 { get; set; }
        public bool Actividad4 { get; set; }
        public bool Actividad5 { get; set; }

        public Color ColorActividad1 { get; set; }
        public Color ColorActividad2 { get; set; }
        public Color ColorActividad3 { get; set; }
        public Color ColorActividad4 { get; set; }
        public Color ColorActividad5 { get; set; }
        public List<MissionActivity> LstActividades { get; set; }
        public List<MissionResource> LstMisionRecursos { get; set; }
        public List<Beneficio> LstBeneficios { get; set; }
    }
}
