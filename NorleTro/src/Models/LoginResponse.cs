/*
 * Holds the social-login request and the login result: session id, token, authenticated person,
 * allowed roles, account and program id lists, and error details.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class LoginRedSocial
    {
        /// <summary>
        /// Proveedor names the social provider. Password and the program, role and device-origin
        /// ids complete the request.
        /// </summary>
        public string Proveedor { get; set; }
        public string Password { get; set; }
        public int IdPrograma { get; set; }
        public int IdRole { get; set; }
        public int IdTipoEquipoOrigen { get; set; }
    }

    public class LoginResponse
    {
        public int IdPersonaAutenticada { get; set; }
        public string SessionId { get; set; }
        /// <summary>
        /// Errors are carried both as IdError with MensajeError and as the ErrorData object, so
        /// callers may need to check both.
        /// </summary>
        public int IdError { get; set; }
        public string UserId { get; set; }
        public string MensajeError { get; set; }
        public List<Rol> RolesPermiteAcceso { get; set; }
        /// <summary>
        /// Cuentas and IdProgramas are plain int lists, so the user may have more than one account
        /// and program.
        /// </summary>
        public List<int> Cuentas { get; set; }
        public List<int> IdProgramas { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public Error ErrorData { get; set; }
        public string Token { get; set; }
    }

    public class Rol
    {
        public int IdRol { get; set; }
        public string Nombre { get; set; }
    }
}
