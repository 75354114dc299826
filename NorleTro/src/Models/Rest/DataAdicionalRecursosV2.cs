/*
 * Extra data for a V2 resource upload. It holds a campaign ID as Int16, so values are limited to
 * 32767, plus establishment and related person IDs, invoice number, code, purchase total as text,
 * and a comment.
 */
using System;

namespace NorleTro.Models.Rest
{
        public class DataAdicionalRecursosV2
        {

            public Int16 IDCampania { get; set; }
            public int IDPersonaEstablecimiento { get; set; }
            public string NumeroFactura { get; set; }
            public string Codigo { get; set; }
            public int IDPersonaRelacionado { get; set; }
            public string TotalCompra { get; set; }
            public string Comentario { get; set; }
     
     
    }
}
