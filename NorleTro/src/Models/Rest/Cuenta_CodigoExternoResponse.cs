/*
 * Response envelope with a numeric Code, a Message and an integer payload in Data.
 */
namespace NorleTro.Models.Rest
{
    public class Cuenta_CodigoExternoResponse
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public int Data { get; set; }
    }
}
