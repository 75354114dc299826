using NorleTro.Models.Rest;

namespace NorleTro.Models
{
    /// <summary>
    /// A position (affiliation class) in the register picker; Codigo is sent as IDClaseAfiliacion.
    /// </summary>
    public class Cargo : TablasReferenciales
    {
    }
}
