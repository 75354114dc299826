/*
 * Response listing the user's missions as Models.Mision items, plus an untyped error list.
 */
using System.Collections.Generic;
using NorleTro.Models.Custom;
namespace NorleTro.Models.Rest
{
    public class UserMissions
    {
        public List<NorleTro.Models.Mision> lstMisionesApp { get; set; }
        public List<object> lstErrores { get; set; }
    }
}
