/*
 * Holds the user edit request: credentials, identity, contact, demographic ids and birth date. A
 * nested PersonaDataAdicional carries extra fields as a list of label, variable-name and value
 * entries. The payload can therefore hold fields that have no fixed property.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class EditUser
    {
        public string Usuario { get; set; }
        public string Password { get; set; }
        public string UserID { get; set; }
        public int IDPersona { get; set; }
        public int IDCuenta { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public string Email { get; set; }
        public int IDTipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public string Indicativo { get; set; }
        public string TelefonoMovil { get; set; }
        public int IDPrograma { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDOcupacion { get; set; }
        public int IDGrupoPersona { get; set; }
        public int IDEstadoCivil { get; set; }
        public int IDPaisExpedicionIdentificacion { get; set; }
        public int IDGenero { get; set; }
        public DateTime FechaNacimiento { get; set; }
        /// <summary>
        /// The nested object repeats IDPersona and IDCuenta. Nothing here keeps them equal to the
        /// outer values, so whoever builds the request must fill both.
        /// </summary>
        public PersonaDataAdicional PersonaDataAdicional { get; set; }
    }

    public class PersonaDataAdicional
    {
        public int IDPersona { get; set; }
        public int IDCuenta { get; set; }
        public int IdTipoProceso { get; set; }
        public DateTime FechaRegistro { get; set; }
        public DateTime FechaActualizacion { get; set; }
        /// <summary>
        /// Each entry is a loose label, variable-name and string value triple, so typed values must
        /// be turned into text before they are added.
        /// </summary>
        public List<DataAdicionalUpdateData> DataAdicional { get; set; }
    }


    public class DataAdicionalUpdateData
    {
        public string Label { get; set; }
        public string VariableValefiel { get; set; }
        public string Valor { get; set; }
    }

}
