/*
 * Result of validating a code: destination account ID, name and email, plus a result code and
 * message.
 */
namespace NorleTro.Models.Rest
{
    public class ResponseValidateCode
    {
        public int IDCuentaDestino { get; set; }
        public string NombreDestino { get; set; }
        public string EmailDestino { get; set; }
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }
}
