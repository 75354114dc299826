/*
 * Two plain data classes: Error carries a code and message, and DireccionEnvio describes a
 * delivery address with its city, department, country, phone and the ids tying it to a person,
 * program and prize. Both appear as property types on BenefitsCommerce.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.ViewModels
{
    public class Error
    {
        public int IDCodigo { get; set; }
        public String Mensaje { get; set; }
    }

    public class DireccionEnvio
    {
        public String DireccionCompleta { get; set; }
        public int IDDireccion { get; set; }
        public int IDPersona { get; set; }
        public Boolean AutorizadaEnvioPremios { get; set; }
        public int IDTipoDireccion { get; set; }
        public String TipoDireccion { get; set; }
        public String Direccion { get; set; }
        public int IDCiudad { get; set; }
        public String Ciudad { get; set; }
        public String Departamento { get; set; }
        public String Pais { get; set; }
        public String Barrio { get; set; }
        public String Telefono { get; set; }
        public int IDPrograma { get; set; }
        public int IDPremio { get; set; }
        public Boolean PermiteModificacion { get; set; }
        /// <summary>
        /// Typed as a list of object, so items have no compile-time type and readers must cast
        /// them.
        /// </summary>
        public List<Object> lstErrores { get; set; }
    }
}
