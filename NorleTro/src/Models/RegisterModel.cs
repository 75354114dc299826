/*
 * Shapes for account registration. Register collects what a new user submits. RegisterResponse
 * returns the creation status, an error code and message, and the programs open for registration.
 * It also returns a flag and a list of validation questions whose answers are each marked true or
 * false.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class Register
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
        public string PreguntaSeguridad { get; set; }
        public string RespuestaSeguridad { get; set; }
        /// <summary>
        /// Nullable, so an unset identification type stays null rather than 0. The IDs at the end
        /// of the class are strings, not numbers.
        /// </summary>
        public int? IdTipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public bool AceptaCondicion { get; set; }
        public bool AceptaTerminos { get; set; }
        public int IdPrograma { get; set; }
        public int IdTipoEquipoOrigen { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public string Indicativo { get; set; }
        public string TelefonoMovil { get; set; }
        public string CodigoInvitacion { get; set; }
        public string IDClaseAfiliacion { get; set; }
        public string IDCiudad { get; set; }
        public string IDAgencia { get; set; }
        public string IDPaisIdentificacion { get; set; }
    }

    public class RegisterResponse
    {
        public int EstadoCreacion { get; set; }
        public string UserId { get; set; }
        public int IdError { get; set; }
        public string MensajeError { get; set; }
        public List<ProgramResponse> ProgramasPermiteRegistro { get; set; }
        public bool SolicitaPreguntarValidacion { get; set; }
        public List<ValidationQuestion> PreguntasValidacion { get; set; }
        /// <summary>
        /// Errors can arrive in three places: as a single ErrorRecoverPass, as the LstErrores list,
        /// or through IdError and MensajeError. A caller checking for failure should look at all
        /// three.
        /// </summary>
        public ErrorRecoverPass Error { get; set; }
        public List<ErrorRegister> LstErrores { get; set; }
        public string UserName { get; set; }
    }

    public class ProgramResponse
    {
        public int IdPrograma { get; set; }
        public string Programa { get; set; }
    }

    public class ValidationQuestion
    {
        public int IDPregunta { get; set; }
        public string TextoPregunta { get; set; }
        public List<RespuestaPreguntaAfiliadoWs> Respuestas { get; set; }
    }

    public class ErrorRegister
    {
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }

    public class RespuestaPreguntaAfiliadoWs
    {
        public string TextoRespuesta { get; set; }
        public bool EsVerdadera { get; set; }
    }
}
