/*
 * Wraps a single account ID as a security question request.
 */
namespace NorleTro.Models.Custom
{
    public class GetSecQuest
    {
      
            public int IDCuenta { get; set; }
   
     
        
    }
}
