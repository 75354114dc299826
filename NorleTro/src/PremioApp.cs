/*
 * Shapes that XmlSerializer maps onto the web service's award XML, with PremioApp as the outer
 * record. Every element in each class is bound to the same web-service namespace, so an element
 * arriving without that namespace is not matched and its property stays null. PremioApp holds an
 * optional Error, a LstCaracteristicas wrapper around repeated PremioCaracteristicaApp entries,
 * and a ParametrosRedimir wrapper around repeated ParametrosRedencion entries. All scalar values,
 * numeric-looking ones included, are kept as strings, which leaves any parsing to the code that
 * reads them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorleTro
{
    /// <summary>
    /// One entry of the redemption parameter list. As with the other nested types, its XmlRoot name
    /// only counts when it is serialized on its own; inside PremioApp, the XmlElement on the owning
    /// property sets the element name.
    /// </summary>
    [XmlRoot(ElementName = "ParametrosRedencion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
    public class ParametrosRedencion
    {
        /// <summary>
        /// AplicaPorItem and AplicaEnConfirmacion are stored as raw strings, with no boolean
        /// conversion.
        /// </summary>
        [XmlElement(ElementName = "AplicaPorItem", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string AplicaPorItem { get; set; }
        [XmlElement(ElementName = "AplicaEnConfirmacion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string AplicaEnConfirmacion { get; set; }
        [XmlElement(ElementName = "IDTabla", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDTabla { get; set; }
        [XmlElement(ElementName = "IDCodigo", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCodigo { get; set; }
        [XmlElement(ElementName = "Descripcion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Descripcion { get; set; }
        [XmlElement(ElementName = "TipoDato", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string TipoDato { get; set; }
        /// <summary>
        /// ExpresionRegular and MensajeError are carried as plain text; this class only stores them
        /// and does not apply the pattern to Valor.
        /// </summary>
        [XmlElement(ElementName = "ExpresionRegular", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string ExpresionRegular { get; set; }
        [XmlElement(ElementName = "MensajeError", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string MensajeError { get; set; }
        [XmlElement(ElementName = "Valor", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Valor { get; set; }
        [XmlElement(ElementName = "IDPrograma", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDPrograma { get; set; }
    }

    /// <summary>
    /// Wrapper whose only content is the repeated redemption parameters.
    /// </summary>
    [XmlRoot(ElementName = "ParametrosRedimir", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
    public class ParametrosRedimir
    {
        /// <summary>
        /// XmlElement rather than XmlArray marks this list, so each ParametrosRedencion element
        /// sits directly inside ParametrosRedimir with no extra wrapper, giving one list item per
        /// element in document order.
        /// </summary>
        [XmlElement(ElementName = "ParametrosRedencion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public List<ParametrosRedencion> ParametrosRedencion { get; set; }
    }


    /// <summary>
    /// One characteristic of an award, with its category id and name and an Atributos value kept as
    /// a single string.
    /// </summary>
    [XmlRoot(ElementName = "PremioCaracteristicaApp", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
    public class PremioCaracteristicaApp
    {
        [XmlElement(ElementName = "IDCaracteristica", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCaracteristica { get; set; }
        [XmlElement(ElementName = "Descripcion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Descripcion { get; set; }
        [XmlElement(ElementName = "Vigente", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Vigente { get; set; }
        [XmlElement(ElementName = "IDCategoria", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCategoria { get; set; }
        [XmlElement(ElementName = "Categoria", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Categoria { get; set; }
        [XmlElement(ElementName = "Atributos", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Atributos { get; set; }
    }

    /// <summary>
    /// Wrapper for the award's characteristics; its XML name starts in lowercase, matching the
    /// lstCaracteristicas element on PremioApp.
    /// </summary>
    [XmlRoot(ElementName = "lstCaracteristicas", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
    public class LstCaracteristicas
    {
        /// <summary>
        /// Repeated PremioCaracteristicaApp elements fill this list directly, in document order.
        /// </summary>
        [XmlElement(ElementName = "PremioCaracteristicaApp", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public List<PremioCaracteristicaApp> PremioCaracteristicaApp { get; set; }
    }

    /// <summary>
    /// Code and message pair that PremioApp carries in its Error element; when that element is
    /// absent, PremioApp.Error stays null.
    /// </summary>
    [XmlRoot(ElementName = "Error", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
    public class Error
    {
        [XmlElement(ElementName = "IDCodigo", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCodigo { get; set; }
        [XmlElement(ElementName = "Mensaje", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Mensaje { get; set; }
    }

    /// <summary>
    /// Outer award record. XmlSerializer fills each property from the child element with the
    /// matching ElementName and skips any child element that has no property.
    /// </summary>
    [XmlRoot(ElementName = "PremioApp", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
    public class PremioApp
    {
        [XmlElement(ElementName = "NroRegistro", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string NroRegistro { get; set; }
        [XmlElement(ElementName = "IDCampana", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCampana { get; set; }
        [XmlElement(ElementName = "CodigoAnterior", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string CodigoAnterior { get; set; }
        [XmlElement(ElementName = "ObsGarantia", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string ObsGarantia { get; set; }
        [XmlElement(ElementName = "IDCatalogo", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCatalogo { get; set; }
        [XmlElement(ElementName = "IDPremio", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDPremio { get; set; }
        [XmlElement(ElementName = "Nombre", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Nombre { get; set; }
        [XmlElement(ElementName = "NombreCorto", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string NombreCorto { get; set; }
        [XmlElement(ElementName = "Descripcion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Descripcion { get; set; }
        [XmlElement(ElementName = "IDCategoria", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDCategoria { get; set; }
        /// <summary>
        /// ImagenRutaAbs and Imagen are separate elements, and both are plain strings.
        /// </summary>
        [XmlElement(ElementName = "ImagenRutaAbs", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string ImagenRutaAbs { get; set; }
        [XmlElement(ElementName = "NumeroPiezas", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string NumeroPiezas { get; set; }
        [XmlElement(ElementName = "IDEstado", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDEstado { get; set; }
        /// <summary>
        /// Puntos, like NumeroPiezas and CantidadMinARedimir, is text, so a non-numeric value does
        /// not fail deserialization and any numeric conversion happens in the code that reads it.
        /// </summary>
        [XmlElement(ElementName = "Puntos", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Puntos { get; set; }
        /// <summary>
        /// Flag-like fields such as EsCombo and AltaRotacion are strings too, so callers must
        /// compare against the exact spelling the service sends.
        /// </summary>
        [XmlElement(ElementName = "EsCombo", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string EsCombo { get; set; }
        [XmlElement(ElementName = "CantidadMinARedimir", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string CantidadMinARedimir { get; set; }
        [XmlElement(ElementName = "AltaRotacion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string AltaRotacion { get; set; }
        [XmlElement(ElementName = "RedencionExcluidaParaPerfil", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string RedencionExcluidaParaPerfil { get; set; }
        [XmlElement(ElementName = "RedimirCalendarioHabilitado", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string RedimirCalendarioHabilitado { get; set; }
        [XmlElement(ElementName = "RedencionObservacion", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string RedencionObservacion { get; set; }
        [XmlElement(ElementName = "TotalRegs", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string TotalRegs { get; set; }
        /// <summary>
        /// This is a nested wrapper object rather than a list, so reaching the characteristics
        /// takes LstCaracteristicas.PremioCaracteristicaApp.
        /// </summary>
        [XmlElement(ElementName = "lstCaracteristicas", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public LstCaracteristicas LstCaracteristicas { get; set; }
        /// <summary>
        /// Unlike the characteristics, lstDireccionesEntrega is bound as one string rather than as
        /// a typed list.
        /// </summary>
        [XmlElement(ElementName = "lstDireccionesEntrega", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string LstDireccionesEntrega { get; set; }
        /// <summary>
        /// A reply can fill this alongside the award fields; callers decide whether a present Error
        /// makes the rest unusable.
        /// </summary>
        [XmlElement(ElementName = "Error", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public Error Error { get; set; }
        [XmlElement(ElementName = "IDTipoPremio", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDTipoPremio { get; set; }
        [XmlElement(ElementName = "DescripcionTipoPremio", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string DescripcionTipoPremio { get; set; }
        /// <summary>
        /// UUID is kept as a string rather than a Guid, so a malformed value still deserializes.
        /// </summary>
        [XmlElement(ElementName = "UUID", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string UUID { get; set; }
        [XmlElement(ElementName = "Imagen", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string Imagen { get; set; }
        [XmlElement(ElementName = "IDClasePremio", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public string IDClasePremio { get; set; }
        /// <summary>
        /// Reached as ParametrosRedimir.ParametrosRedencion, a two-step path through the wrapper
        /// class.
        /// </summary>
        [XmlElement(ElementName = "ParametrosRedimir", Namespace = "https://www.pellarel.com/PELLAREL/WebServices/")]
        public ParametrosRedimir ParametrosRedimir { get; set; }
        [XmlAttribute(AttributeName = "xmlns")]
        public string Xmlns { get; set; }
    }
}
