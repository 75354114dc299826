/*
 * Request and result for a points redemption. PostRedemptionRateOfChange sends the account,
 * points, amount and cause. RedemptionRateOfChange returns a QR code, an order ID, the new balance
 * and errors.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class RedemptionRateOfChange
    {
        public string CodigoQR { get; set; }
        public int IPDedido { get; set; }
        public double NuevoSaldo { get; set; }
        public List<Error> Errores { get; set; }
    }

    public class PostRedemptionRateOfChange
    {
        public int IDCuenta { get; set; }
        public string Puntos { get; set; }
        public int IDRoleAutenticado { get; set; }
        public int Monto { get; set; }
        public int IDCausalTransaccion { get; set; }
    }
}
