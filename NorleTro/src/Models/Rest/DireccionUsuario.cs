/*
 * A person's id with that person's list of addresses and the errors the service reported.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class DireccionUsuario
    {
        public int IDpersona { get; set; }
        public List<LstDireccione> lstDirecciones { get; set; }
        public List<LstErrore> lstErrores { get; set; }
    }
}
