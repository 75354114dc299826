/*
 * User credentials, message text and program ID sent together as one contact request.
 */
namespace NorleTro.Models.Custom
{
    public class PostContactenos
    {

            public string Usuario { get; set; }
            public string Password { get; set; }
            public string strMensaje { get; set; }
            public int IDPrograma { get; set; }

    }
}
