/*
 * Password change request that carries the user, the current password, the new password and its
 * repeated entry, the origin device type and the program.
 */
using Newtonsoft.Json;

namespace NorleTro.Models.Custom
{
    public class PostUpdatePassw
    {
      
            public string Usuario { get; set; }
            public string Password { get; set; }
            public string NewPassword { get; set; }
            public string NewPasswordVerified { get; set; }
            public int IDTipoEquipoOrigen { get; set; }
            public int IDPrograma { get; set; }


       
    }
}
