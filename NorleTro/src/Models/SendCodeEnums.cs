namespace NorleTro.Models
{
    /// <summary>
    /// Channel of a verification code (IDTypeNotification): 49 is SMS and 46 e-mail, as
    /// SendCodeUtil and RecoveryCodePage test them.
    /// </summary>
    public enum TypeNotification
    {
        SMS = 49,
        Email = 46
    }

    /// <summary>
    /// Concept of a code sent to sign in (RecoveryCodePage tells it by 56).
    /// </summary>
    public enum IDConceptToSendCode
    {
        CodigoLogin = 56
    }

    /// <summary>
    /// IDTipoOrigenVerificacion as RecoveryCodePage reads it: 0 e-mail, 1 phone.
    /// </summary>
    public enum TipoOrigen
    {
        EmailConfirmado = 0,
        CelularConfirmado = 1
    }

    /// <summary>
    /// Status in slot 0 of SendCodeUtil's result; 0 is sent.
    /// </summary>
    public static class ErrorCode
    {
        public const int SinError = 0;
    }

    /// <summary>
    /// Concept of the code that confirms a profile update: 15, one SendCodeUtil sends for the
    /// signed-in account.
    /// </summary>
    public enum IDModulos
    {
        actualizartusdatos = 15
    }

    /// <summary>
    /// Channel of that code: SMS, as the code page it opens is told (origin 1).
    /// </summary>
    public enum ConfiguracionCanalAutorizador
    {
        actualicestusdatos = 49
    }
}
