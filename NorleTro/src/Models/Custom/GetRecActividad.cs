/*
 * Identifies one activity resource by account, mission and activity, plus long row IDs, a resource
 * type and a medium.
 */
namespace NorleTro.Models.Custom
{
    public class GetRecActividad
    {

        public int IDCuenta { get; set; }
        public int IDMision { get; set; }
        public int IDActividad { get; set; }
        public long IDActividadRow { get; set; }
        public long IDRecursoRow { get; set; }
        public int IDTipoRecurso { get; set; }
        public int IDMedio { get; set; }
     
        
    }
}
