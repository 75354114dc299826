/*
 * Result of a redemption: errors, the new order's id and total points, the account's new balance,
 * the redeemed awards, state, date and notes.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class ResponseRedencion
    {
        public List<Error> Errores { get; set; }
        public int IDPedido { get; set; }
        public double TotalPuntosPedido { get; set; }
        public int IDCuenta { get; set; }
        public double NuevoSaldo { get; set; }
        public List<CatalogAwards> lstPremios { get; set; }
        public string Estado { get; set; }
        public DateTime FechaPedido { get; set; }
        public string Observaciones { get; set; }
        public string Message
        {
            get
            {
                // An IDPedido of 0 gives an empty message, so callers can test for "" to see that
                // no order number was assigned.
                if (IDPedido == 0)
                {
                    return "";
                }
                // For example, IDPedido 345 yields the fixed Spanish sentence ending in "345". The
                // message is rebuilt on each read.
                return "Se redimió correctamente y se generó el número de pedido: " + IDPedido.ToString();
            }
        }
    }
}
