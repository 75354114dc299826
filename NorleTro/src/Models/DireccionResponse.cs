/*
 * Holds the code-and-message reply for an address operation, and the address and account ids sent
 * to delete one.
 */
namespace NorleTro.Models
{
    public class ResponseDireccion
    {
        public int IDCodigo { get; set; }
        public string Mensaje { get; set; }
    }

    public class objDeleteDireccion
    {
        public int IDDireccion { get; set; }
        public int IDCuenta { get; set; }
    }
}
