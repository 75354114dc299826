/*
 * Plain data holder that pairs an account ID, an award ID and a reference string.
 */
namespace NorleTro.Models.Custom
{
    public class DataValidarServicio
    {
        public int IDCuenta { get; set; }
        public int IDPremio { get; set; }
        public string Referencia { get; set; }
    }
}
