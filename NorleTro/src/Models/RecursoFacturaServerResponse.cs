/*
 * Server reply pairing a list of errors with a list of BillResource items.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class RecursoFacturaServerResponse
    {
        public List<ErrorCyrivik> LstErrores { get; set; }
        public List<BillResource> LstRecursoFactura { get; set; }
    }
}
