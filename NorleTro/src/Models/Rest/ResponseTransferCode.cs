/*
 * Result of a points transfer between two accounts. It holds both account names and IDs, each
 * side's transaction ID and new balance, the value moved, the transaction time, and a result code
 * with its message.
 */
using System;

namespace NorleTro.Models.Rest
{
   public class ResponseTransferCode
    {

        public string NombreCuentaOrigen { get; set; }
        public string NombreCuentaDestino { get; set; }
        public int IDTransaccionDestino { get; set; }
        public int IDTransaccionOrigen { get; set; }
        public double NuevoSaldoCuentaOrigen { get; set; }
        public double NuevoSaldoCuentaDestino { get; set; }
        public DateTime FechaTransaccion { get; set; }
        public int IDCuentaOrigen { get; set; }
        public int IDCuentaDestino { get; set; }
        public double Valor { get; set; }
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }
}
