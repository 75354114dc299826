using System.Collections.Generic;
using System.Linq;

namespace NorleTro.Models
{
    /// <summary>
    /// The member's shopping cart (App.Cart): one line per reward, with its quantity.
    /// </summary>
    public class Cart
    {
        public List<CartItem> Items { get; set; } = new List<CartItem>();

        /// <summary>
        /// Points the whole cart costs: each reward's points times its quantity.
        /// </summary>
        public double Total()
        {
            return Items.Sum(i => i.SelectedProduct.Puntos * i.Amount);
        }

        public void DeleteItem(CartItem item)
        {
            Items.Remove(item);
        }

        /// <summary>
        /// True when some reward in the cart costs no points.
        /// </summary>
        public bool GetAnyProdoductPointsCero()
        {
            return Items.Any(i => i.SelectedProduct.Puntos == 0);
        }

        /// <summary>
        /// The order's IDPremios_Cantidades: one "IDPremio_Cantidad_IDCaracteristica_DatosRedencion"
        /// per line, joined by "|". The feature is the one picked, else IdCaracteristica; the
        /// redemption data ("IDCodigo_Valor$" per parameter) comes last, so it may hold "_" itself.
        /// </summary>
        public string GetStringProducts()
        {
            return string.Join("|", Items.Select(i => string.Join("_", i.SelectedProduct.IDPremio, i.Amount,
                i.SelectedFeature?.IDCaracteristica ?? i.IdCaracteristica, i.DatosRedencion ?? "")));
        }
    }
}
