/*
 * Request to save an address. It holds user credentials, street text, neighborhood, zip code, and
 * up to three phones, each with an extension and a type ID. It also holds person, address, type,
 * city, source, commune, neighborhood and geo city identifiers.
 */
namespace NorleTro.Models.Custom
{
    public class RequestDireccionGrabar
    {
        /// <summary>
        /// These three flags default to false, so an unset request marks the address as neither
        /// primary, valid nor current.
        /// </summary>
        public bool Principal { get; set; }
        public bool Valida { get; set; }
        public bool Vigente { get; set; }

        public string Usuario { get; set; }
        public string Password { get; set; }
        public string direccion { get; set; }
        public string Barrio { get; set; }
        public string zipcode { get; set; }
        public string Telefono1 { get; set; }
        public string ExtTelefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string ExtTelefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string ExtTelefono3 { get; set; }
        public string observaciones { get; set; }
        public string DireccionEstandarizada { get; set; }

        public int IDRoleAutenticado { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
        public int IDPersona { get; set; }
        public int IDDireccion { get; set; }
        public int IDTipoDireccion { get; set; }
        public int IDCiudad { get; set; }
        public int IDFuente { get; set; }
        /// <summary>
        /// Each IDTipoTelefonoN is matched by its number to TelefonoN and ExtTelefonoN; an unused
        /// slot keeps a zero type and null strings.
        /// </summary>
        public int IDTipoTelefono1 { get; set; }
        public int IDTipoTelefono2 { get; set; }
        public int IDTipoTelefono3 { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int IDComuna { get; set; }
        public int IDBarrio { get; set; }
        public int IDCiudadGeo { get; set; }
        
    }
}
