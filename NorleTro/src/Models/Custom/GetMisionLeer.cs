/*
 * Selects missions by account, mission and state, with flags to include activities and resources.
 */
namespace NorleTro.Models.Custom
{
   public class GetMisionLeer
    {
        public int IDCuenta { get; set; }
        public int IDMision { get; set; }
        public int IDEstado { get; set; }
        public bool incluirActividades { get; set; }
        public bool incluirRecursos { get; set; }
  
    }
}
