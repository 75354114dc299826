/*
 * Holds the account, catalog and catalog type identifiers for a category lookup.
 */
namespace NorleTro.Models.Custom
{
    public class GetCategoriasCatalogo
    {
      
            public int IDCuenta { get; set; }
            public int IDCatalogo { get; set; }
            public int IDTipoCatalogo { get; set; }
        


    }
}
