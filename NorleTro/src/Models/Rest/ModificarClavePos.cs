/*
 * Request body for changing a password. The current Password is sent with the new one, which
 * appears twice for confirmation.
 */
namespace NorleTro.Models.Rest
{
    public class ModificarClavePos
    {
        public string Usuario { get; set; }
        public string Password { get; set; }
        public string NewPassword { get; set; }
        public string NewPasswordVerified { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDPrograma { get; set; }
    }
}
