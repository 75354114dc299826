/*
 * Groups user credentials, session ID, authenticated role, origin device type, person and program
 * into one account-read request. The password is held as a plain string property.
 */
namespace NorleTro.Models.Custom
{
    public class GetCuentaLeer
    {

     
            public string Usuario { get; set; }
            public string Password { get; set; }
            public string SessionID { get; set; }
            public int IDRoleAutenticado { get; set; }
            public int IDTipoEquipoOrigen { get; set; }
            public int IDPersona { get; set; }
            public int IDPrograma { get; set; }

    }
}
