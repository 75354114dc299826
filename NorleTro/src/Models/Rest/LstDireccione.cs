using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    /// <summary>
    /// One address of a person. It holds the street, neighborhood, zip code and city, three phone
    /// slots, and flags for principal, valid and current. The errors list is untyped.
    /// </summary>
    public class LstDireccione
    {
        public int IDPersona { get; set; }
        public int IDDireccion { get; set; }
        public int IDTipoDireccion { get; set; }
        public string TipoDireccion1Desc { get; set; }
        public string Direccion { get; set; }
        public string Barrio { get; set; }
        public string ZipCode { get; set; }
        public int IDCiudad { get; set; }
        public string CiudadDesc { get; set; }
        /// <summary>
        /// Phone slots 1 to 3 repeat one pattern: a type id, that type's description, the number
        /// and an extension. Code reading all phones must handle each slot separately.
        /// </summary>
        public int IDTipoTelefono1 { get; set; }
        public string TipoTelefono1Desc { get; set; }
        public string Telefono1 { get; set; }
        public string ExtTelefono1 { get; set; }
        public int IDTipoTelefono2 { get; set; }
        public string TipoTelefono2Desc { get; set; }
        public string Telefono2 { get; set; }
        public string ExtTelefono2 { get; set; }
        public int IDTipoTelefono3 { get; set; }
        public string TipoTelefono3Desc { get; set; }
        public string Telefono3 { get; set; }
        public string ExtTelefono3 { get; set; }
        public int IDFuente { get; set; }
        /// <summary>
        /// Principal, Valida and Vigente are independent flags, so an address can be any mix of
        /// principal, valid and current.
        /// </summary>
        public bool Principal { get; set; }
        public bool Valida { get; set; }
        public bool Vigente { get; set; }
        public List<object> lstErrores { get; set; }
    }
}
