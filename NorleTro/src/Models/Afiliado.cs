using System.Collections.Generic;

namespace NorleTro.Models
{
    /// <summary>
    /// A program member looked up by user name or e-mail. IdPersona 0 means no such member; a
    /// failed lookup leaves its reasons in LstErrores.
    /// </summary>
    public class Afiliado
    {
        public int IdPersona { get; set; }
        public string ShortName { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
        public int IdTipoIdentificacion { get; set; }
        public string TipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public string CodigoExterno { get; set; }
        /// <summary>
        /// The mobile number with most digits hidden; empty when the member has none.
        /// </summary>
        public string TelefonoMovilOculto { get; set; }
        public List<LstErrore> LstErrores { get; set; } = new List<LstErrore>();
    }
}
