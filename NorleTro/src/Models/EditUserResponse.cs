/*
 * Holds the user data returned after an edit, plus a small code-and-message error type. The
 * response type has the same identity and demographic fields as EditUser, without Usuario,
 * Password, UserID, Indicativo and TelefonoMovil.
 */
using System;

namespace NorleTro.Models
{
    public class ErroresData
    {
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }

    /// <summary>
    /// Inherits from BaseBool and adds the returned person fields. It reuses PersonaDataAdicional,
    /// so extra fields come back in the same shape that was sent.
    /// </summary>
    public class EditUserResponse : BaseBool
    {
        public int IDPersona { get; set; }
        public int IDCuenta { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public string Email { get; set; }
        public int IDTipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public int IDPrograma { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDOcupacion { get; set; }
        public int IDGrupoPersona { get; set; }
        public int IDEstadoCivil { get; set; }
        public int IDPaisExpedicionIdentificacion { get; set; }
        public int IDGenero { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public PersonaDataAdicional PersonaDataAdicional { get; set; }

    }
}
