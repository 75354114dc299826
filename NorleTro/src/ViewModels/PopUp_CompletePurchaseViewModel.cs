/*
 * Holds the order id of a completed redemption so the purchase-complete popup can display it.
 */
using NorleTro.Models.Rest;
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    public class PopUp_CompletePurchaseViewModel : BindableBase
    {
        private int _IdPedido;
        public int IdPedido
        {
            get { return _IdPedido; }
            set { SetProperty(ref _IdPedido, value); }
        }

        public PopUp_CompletePurchaseViewModel()
        {
        }

        /// <summary>
        /// Copies only IDPedido from the redemption response.
        /// </summary>
        internal void Inicializar(ResponseRedencion iDPedido)
        {
            IdPedido = iDPedido.IDPedido;
        }
    }
}
