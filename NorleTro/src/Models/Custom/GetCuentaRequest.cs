/*
 * Starting record index and account ID for an account request.
 */
namespace NorleTro.Models.Custom
{
    public class GetCuentaRequest
    {
      
            public int RegInicial { get; set; }
            public int IDCuenta { get; set; }


        
    }
}
