namespace NorleTro.Models.Enums
{
    public partial class CaseEnums
    {
        /// <summary>
        /// IDTipoOrigenVerificacion: 0 e-mail, 1 SMS, as RecoveryCodePage reads it.
        /// </summary>
        public enum VerifyOrigen
        {
            Email = 0,
            SMS = 1
        }

        /// <summary>
        /// Concept of the password recovery code (83, as SmsRecoveryPage sends it).
        /// </summary>
        public enum IDPagina
        {
            RECOVERY_PASSWORD = 83
        }

        /// <summary>
        /// Channel of the recovery code sent from ForgotPasswordPage: e-mail (46).
        /// </summary>
        public enum Mensajes
        {
            RECOVERY_PASSWORD = 46
        }
    }
}
