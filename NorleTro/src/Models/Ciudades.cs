using NorleTro.Models.Rest;

namespace NorleTro.Models
{
    /// <summary>
    /// A city or a department in the address and register pickers; Codigo is its numeric id.
    /// </summary>
    public class Ciudades : TablasReferenciales
    {
    }
}
