/*
 * Carries one contact record of a person and account. It holds a typed address with neighborhood,
 * zip code, city and department, and up to three phone slots, each with its own type id and
 * extension. It also holds an email, coordinates and validity and status flags.
 */
namespace NorleTro.Models
{
    public class ContactObj
    {
        public int IDPersona { get; set; }
        public int IDDireccion { get; set; }
        public int IDTipoDireccion { get; set; }
        public string Direccion { get; set; }
        public string Barrio { get; set; }
        public string ZipCode { get; set; }
        public int IDCiudad { get; set; }
        public string Ciudad { get; set; }
        /// <summary>
        /// Phones are stored as three fixed slots, not a list. An unused slot keeps a type id of 0
        /// and null strings unless the data fills it.
        /// </summary>
        public int IDTipoTelefono1 { get; set; }
        public string Telefono1 { get; set; }
        public string ExtTelefono1 { get; set; }
        public int IDTipoTelefono2 { get; set; }
        public string Telefono2 { get; set; }
        public string ExtTelefono2 { get; set; }
        public int IDTipoTelefono3 { get; set; }
        public string Telefono3 { get; set; }
        public string ExtTelefono3 { get; set; }
        public int IDFuente { get; set; }
        public bool Valida { get; set; }
        public bool Vigente { get; set; }
        public string Departamento { get; set; }
        public int IDCuenta { get; set; }
        /// <summary>
        /// Here Latitud and Longitud are coordinates stored as doubles, unlike the Longitud field
        /// on ControlItemTarjeta, which is a length.
        /// </summary>
        public double Latitud { get; set; }
        public double Longitud { get; set; }
        public string DataAdicional { get; set; }
        public string CodTipoDireccion { get; set; }
        public string Observaciones { get; set; }
        public string Correo { get; set; }
        public int IDContacto { get; set; }
        public string CodigoArea { get; set; }
        /// <summary>
        /// IDDato is a string, while the other identifiers in this class are ints.
        /// </summary>
        public string IDDato { get; set; }
        public bool Activo { get; set; }
        public bool Principal { get; set; }
        public bool Enabled { get; set; }




        public string Background { get; set; }
    }


}
