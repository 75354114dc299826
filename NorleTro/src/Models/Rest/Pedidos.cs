/*
 * Order summary with its state, points redeemed, optional order, delivery and dispatch dates,
 * claimant, address and the award lines it contains.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    #nullable enable
    public class Pedidos
    {
        public int num { get; set; }
        public int IDPedido { get; set; }
        public string Estado { get; set; }
        public int IDEstado { get; set; }
        public double PuntosRedimidos { get; set; }
        /// <summary>
        /// The three dates are nullable, so a missing date stays null instead of taking a default
        /// DateTime.
        /// </summary>
        public DateTime? Fecha { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public DateTime? FechaDespacho { get; set; }
        public string PersonaReclama { get; set; }
        public Error Error { get; set; }
        public string Direccion { get; set; }
        /// <summary>
        /// Order lines use the Custom.PedidoPremio type, not the LstPremio model in this folder.
        /// </summary>
        public List<NorleTro.Models.Custom.PedidoPremio> lstPremios { get; set; }
        public string? IDTransaccion { get; set; }
    }
#nullable disable
}
