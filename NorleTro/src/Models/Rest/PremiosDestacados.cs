using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    /// <summary>
    /// Three groups of featured awards. The constructor sets each list to an empty one, so Add
    /// works without a null check right after construction.
    /// </summary>
    public class PremiosDestacados
    {
        public List<CatalogAwards> DestacadosGrupo1 { get; set; }
        public List<CatalogAwards> DestacadosGrupo2 { get; set; }
        public List<CatalogAwards> DestacadosGrupo3 { get; set; }
        public PremiosDestacados()
        {
            DestacadosGrupo1 = new List<CatalogAwards>();
            DestacadosGrupo2 = new List<CatalogAwards>();
            DestacadosGrupo3 = new List<CatalogAwards>();
        }
    }
}
