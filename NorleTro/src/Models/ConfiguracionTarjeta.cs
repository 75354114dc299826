/*
 * Describes a configurable form by number and name, with one entry per field that sets its label,
 * target field name, data type, visibility, enabled and required flags, and size limits.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class ConfiguracionTarjeta
    {
        public int NumFormulario { get; set; }
        public string NombreFormulario { get; set; }
        public List<ControlItemTarjeta> Propiedades { get; set; }
    }
    public class ControlItemTarjeta
    {
        public string Label { get; set; }
        public string NombreCampo { get; set; }
        public string TipoDato { get; set; }
        public bool Visible { get; set; }
        public bool Habilitado { get; set; }
        public bool Requerido { get; set; }
        /// <summary>
        /// Longitud and Decimales are size limits for the field's value. The data type itself is a
        /// free string, not an enum.
        /// </summary>
        public int Longitud { get; set; }
        public int Decimales { get; set; }
        public int IDGrupoInformacion { get; set; }
        public int GrupoInformacion { get; set; }
        /// <summary>
        /// The same property name appears on DataAdicionalUpdateData, which carries values for
        /// additional user data.
        /// </summary>
        public string VariableValefiel { get; set; }
        public string Placeholder { get; set; }
    }
}
