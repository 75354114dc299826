/*
 * Personal and account data of a user. It covers identification, names, birth data, two phone
 * slots, email, civil status, gender and state, plus an error list from the service.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class CuentaUsuario
    {
        public int IDpersona { get; set; }
        public int IDTipoPersona { get; set; }
        public int IDTipoIdentificacion { get; set; }
        public string TipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public int DigitoVerificacion { get; set; }
        public int IDCiudadExpedicionIdentificacion { get; set; }
        /// <summary>
        /// Both this and FechaNacimiento are kept as strings, so their format is whatever the
        /// service sends and callers must parse them.
        /// </summary>
        public string FechaExpedicionDocID { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public string NombreCompleto { get; set; }
        public string Sigla { get; set; }
        public int IDCiudadNacimiento { get; set; }
        public string FechaNacimiento { get; set; }
        /// <summary>
        /// Each phone slot pairs a type id with a number and an extension; slot 3 has only its type
        /// id here.
        /// </summary>
        public int IDTipoTelefono1 { get; set; }
        public string Telefono1 { get; set; }
        public string ExtTelefono1 { get; set; }
        public int IDTipoTelefono2 { get; set; }
        public string Telefono2 { get; set; }
        public string ExtTelefono2 { get; set; }
        public string email { get; set; }
        public int IDEstadoCivil { get; set; }
        public int IDGenero { get; set; }
        public int IDEstado { get; set; }
        public int NumeroHijos { get; set; }
        /// <summary>
        /// Errors reported alongside the user data; each entry has a code and a message.
        /// </summary>
        public List<LstErrore> lstErrores { get; set; }
        public int IDCuenta { get; set; }
        public int IDTipoTelefono3 { get; set; }
    }
}
