/*
 * Request body for setting a new password with a verification code. The new password is sent
 * twice, in NewPassword and NewPasswordVerified.
 */
namespace NorleTro.Models.Rest
{
    public class CambioClavePost
    {
        public string Usuario { get; set; }
        public string VerifyCode { get; set; }
        public string NewPassword { get; set; }
        public string NewPasswordVerified { get; set; }
        public int IDOrigenVerificacion { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDPrograma { get; set; }
    }
}
