using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    /// <summary>
    /// Result of a password change: a success flag, a single Error, an error list and untyped
    /// password-policy data.
    /// </summary>
    public class ModificarClavePostReturn
    {
        public bool CambioExitoso { get; set; }
        public Error Error { get; set; }
        public List<LstErrore> lstErrores { get; set; }
        public object PoliticasAsignacionClave { get; set; }
    }
}
