using NorleTro.Models.Rest;
using Prism.Mvvm;

namespace NorleTro.Models
{
    /// <summary>
    /// One cart line: the reward, how many, the feature picked and the redemption data typed for it.
    /// The cart row binds Amount, so a change of quantity shows at once.
    /// </summary>
    public class CartItem : BindableBase
    {
        int amount;
        public int Amount { get => amount; set => SetProperty(ref amount, value); }
        public CatalogAwards SelectedProduct { get; set; }
        public LstCaracteristica SelectedFeature { get; set; }
        public string Caracteristica { get; set; }
        public int IdCaracteristica { get; set; }
        public string DatosRedencion { get; set; }
    }
}
