/*
 * Groups prize lines under a point id. Each Premio gives a prize id, a catalog id, a quantity and
 * the points per unit.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class PremiosImpuestos
    {
        public int IDPunto { get; set; }
        public List<Premio> Premios { get; set; }
    }
    public class Premio
    {
        public int IDPremio { get; set; }
        public int IDCatalogo { get; set; }
        public int Cantidad { get; set; }
        public int PuntosUnidad { get; set; }
    }
}
