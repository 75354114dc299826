/*
 * Models a redemption response that may include a mixed payment. It holds the order ID, points
 * total, new balance, awards, state and date. PagoMixtoData pairs the payment request fields in
 * SolicitudPagoMixto with the message and URL in ParametrosPagoMixto. Message turns the order ID
 * into a confirmation sentence for the user.
 */
using System;
using System.Collections.Generic;
using NorleTro.Models.Rest;

namespace NorleTro.Models.Custom
{
    public class PagoMixtoData
    {
        public SolicitudPagoMixto datos { get; set; }
        public ParametrosPagoMixto parametros { get; set; }
    }

   

    public class SolicitudPagoMixto
    {
        public int merchantId { get; set; }
        public int accountId { get; set; }
        public string description { get; set; }
        public string referenceCode { get; set; }
        /// <summary>
        /// amount, tax and taxReturnBase are ints, so these values carry no fractional part.
        /// </summary>
        public int amount { get; set; }
        public int tax { get; set; }
        public int taxReturnBase { get; set; }
        public string currency { get; set; }
        /// <summary>
        /// signature is only carried as a string; nothing in these models computes or checks it.
        /// </summary>
        public string signature { get; set; }
        public string extra1 { get; set; }
        public string extra2 { get; set; }
        public int test { get; set; }
        public string buyerEmail { get; set; }
        public string payerMobilePhone { get; set; }
        public string buyerFullName { get; set; }
        public string payerFullName { get; set; }
        public string payerDocument { get; set; }
        public string responseUrl { get; set; }
        public string confirmationUrl { get; set; }
        public string redirecionAppUrl { get; set; }
        public string shippingAddress { get; set; }
        public string shippingCity { get; set; }
        public string shippingCountry { get; set; }
    }

    public class ParametrosPagoMixto
    {
        public string mensaje { get; set; }
        public string url { get; set; }
    }

    public class ResponseRedencionPagoMixto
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

       /// <summary>
       /// Stays null unless the response supplies it, so check it before reading datos or
       /// parametros.
       /// </summary>
       public PagoMixtoData PagoMixto { get; set; }

        public string Message
        {
            get
            {
                // An IDPedido of zero means no order number, so Message is empty. Otherwise, for
                // example, 1234 yields the Spanish confirmation sentence ending in 1234.
                if (IDPedido == 0)
                    return "";

                return "Se redimió correctamente y se generó el número de pedido: " + IDPedido;
    }
        }

        
    }
    
}
