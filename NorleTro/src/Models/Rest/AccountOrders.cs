/*
 * One order in an account's history: the prizes it contains, its status, points redeemed, dates
 * and an Error slot. Dates arrive as strings, so date logic must parse them first.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class AccountOrders
    {
        public List<LstPremio> lstPremios { get; set; }
        public int num { get; set; }
        public int IDPedido { get; set; }
        public string Estado { get; set; }
        public int IDEstado { get; set; }
        public double PuntosRedimidos { get; set; }
        public string Fecha { get; set; }
        public string FechaEntrega { get; set; }
        public string FechaDespacho { get; set; }
        public string PersonaReclama { get; set; }
        public int IDTransaccion { get; set; }
        public string Direccion { get; set; }
        public Error Error { get; set; }
    }
}
