/*
 * Request body that submits a Codigo for one account and program, along with origin and page ids.
 */
namespace NorleTro.Models.Rest
{
    public class AutorizadorCodigoPost
    {
        public int IDPrograma { get; set; }
        public int IDCuenta { get; set; }
        public string Codigo { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDPagina { get; set; }
    }
}
