/*
 * Request body for fetching news. It carries credentials, a session id, origin, program, account
 * and role ids.
 */
namespace NorleTro.Models.Rest
{
    public class NoticiaPost
    {
        public string Usuario { get; set; }
        public string Password { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDPrograma { get; set; }
        public string SessionId { get; set; }
        public int IDCuenta { get; set; }
        public int IDRole { get; set; }
    }
}
