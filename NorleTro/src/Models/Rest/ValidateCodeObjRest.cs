/*
 * Code validation request with program, account (IdCuenta), the code text and page ID.
 */
namespace NorleTro.Models.Rest
{
    public class ValidateCodeObjRest
    {

        public int IDPrograma { get; set; }
            public int IdCuenta { get; set; }
        public string Codigo { get; set; }
            public int IDPagina { get; set; }
     
    }
}
