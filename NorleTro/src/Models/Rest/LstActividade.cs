/*
 * One mission activity as the service returns it. It holds the execution order, names and
 * descriptions, activity and grading windows, minimum and maximum event counts, months to keep
 * resources, mission-level and account-level state with the grading cause, and lists of
 * informational resources and benefits.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class LstActividade
    {
        public int IDMision { get; set; }
        public int IDActividad { get; set; }
        public int OrdenEjecucion { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionParaUsuario { get; set; }
        public int IDTipoMision { get; set; }
        /// <summary>
        /// Activity start and end dates are strings while the grading dates are DateTime, so the
        /// strings need parsing before any date comparison.
        /// </summary>
        public string FechaInicioActividad { get; set; }
        public string FechaFinActividad { get; set; }
        public DateTime FechaInicioCalificacion { get; set; }
        public DateTime FechaFinCalificacion { get; set; }
        public int NoMinEventosAprobados { get; set; }
        public int NoMaxEventosPermitidos { get; set; }
        public int NoMesesGuardarRecurso { get; set; }
        public string MsgConfirmacionEventoRealizado { get; set; }
        public int IDEstado { get; set; }
        public string MisionActividadEstado { get; set; }
        public int CuentaActividadIDEstado { get; set; }
        public string CuentaActividadEstado { get; set; }
        public string CuentaActividadEstadoURL { get; set; }
        public int CuentaActividadIDCausalCalificacion { get; set; }
        public string CuentaActividadCausalCalificacion { get; set; }
        public string TituloInstrucciones { get; set; }
        public string TituloPremio { get; set; }
    
        /// <summary>
        /// List&lt;object&gt; gives no typed access to informational resources, so readers must
        /// cast each item.
        /// </summary>
        public List<object> lstActividadesRecursosInformativos { get; set; }
        public List<LstBeneficio> lstBeneficios { get; set; }
    }
}
