/*
 * Request and result shapes for password recovery. RecoveryRestObj names the user, program,
 * message type and contact channel. SendEmail, VerifyCode and ChangePassword report whether the
 * message went out, whether the code checked, and whether the password changed.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class SendEmail
    {
        public bool RestauracionClave { get; set; }
        public bool EnvioCorreoExitoso { get; set; }
        public ErrorRecoverPass Error { get; set; }
    }

    public class VerifyCode
    {
        public bool CodigoVerificadoClave { get; set; }
        public List<ErrorRecoverPass> LstErrores { get; set; }
    }
    /// <summary>
    /// Can carry both a single Error and a LstErrores list, so a caller reading failures may need
    /// to check both.
    /// </summary>
    public class ChangePassword
    {
        public bool CambioExitoso { get; set; }
        public ErrorRecoverPass Error { get; set; }
        public List<ErrorRecoverPass> LstErrores { get; set; }
    }

    public class ErrorRecoverPass
    {
        public int IdCodigo { get; set; }
        public string Mensaje { get; set; }
    }

    public class RecoveryRestObj
    {
        public string Usuario { get; set; }
        public int IDTipoMensajeNotificacion { get; set; }
        public int IDPrograma { get; set; }
        public string MedioContacto { get; set; }
    }
}
