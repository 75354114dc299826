using NorleTro.Models.Rest;

namespace NorleTro.Models
{
    /// <summary>
    /// One cart line: the reward, how many, the feature picked and the redemption data typed for it.
    /// </summary>
    public class CartItem
    {
        public int Amount { get; set; }
        public CatalogAwards SelectedProduct { get; set; }
        public LstCaracteristica SelectedFeature { get; set; }
        public string Caracteristica { get; set; }
        public int IdCaracteristica { get; set; }
        public string DatosRedencion { get; set; }
    }
}
