/*
 * Registration request for a user signing up through an external provider. It names the provider
 * and the external user name alongside the usual credentials, identification and acceptance flags.
 */
namespace NorleTro.Models
{
    public class RegisterRedSocial
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Proveedor { get; set; }
        public int IDPrograma { get; set; }
        public int IdRole { get; set; }
        public string UserNameExterno { get; set; }
        public string Email { get; set; }
        public string ExtraData { get; set; }
        public int IdTipoIdentificacion { get; set; }
        public string NumeroIdentificacion { get; set; }
        public bool AceptaCondiciones { get; set; }
        public bool AceptaTerminos { get; set; }
        public int IdTipoEquipoOrigen { get; set; }
    }
}
