/*
 * Shared response envelopes and payloads: Code/Message/Data wrappers, payment-program parameters,
 * per-item tax breakdowns, dynamic form configuration and an address save request. These are
 * passive containers; none of them validate or compute anything, so what a value means depends on
 * the code that fills it. Campos is declared partial, so other declarations can add members to it.
 */
using System.Collections.Generic;
using NorleTro.Models.Rest;

namespace NorleTro.Models
{
    /// <summary>
    /// General operation result that can also carry a list of AccountSecurityQuestion entries and a
    /// SoapxmlSend string.
    /// </summary>
    public class Response
    {
        public int IdCode { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool Validation { get; set; }
        public string UserId { get; set; }
        public string Title { get; set; }
        public string SoapxmlSend { get; set; }
        public List<AccountSecurityQuestion> Questions { get; set; }

    }

    public class RespuestaWS
    {     
        public int IDCodigo { get; set; }     
        public string  Mensaje { get; set; }
    }

    /// <summary>
    /// Untyped version of ResponseBase&lt;T&gt;: Data is object, so callers must cast it, and a
    /// wrong cast fails only at runtime.
    /// </summary>
    public class BaseBool
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }        

    }

    /// <summary>
    /// Typed envelope: T fixes the type of Data, so readers get the payload without casting. A
    /// missing payload leaves Data at default(T), which is null for reference types.
    /// </summary>
    public class ResponseBase<T>
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }

    public class ResponseParameterPayment
    {
        public int IDPrograma { get; set; }
        public string Programa { get; set; }
        public int IDPais { get; set; }
        public string Pais { get; set; }
        public int IDEstado { get; set; }
        public bool PermiteCoalicion { get; set; }
        public int IdEmpresaPromotoraPpal { get; set; }
        public string EmpresaPromotora { get; set; }
        public int DecimalesPuntos { get; set; }
        public float PorcentajePagoEnPuntos { get; set; }
        public float TasaComisionMedioPago { get; set; }
        public float ValorFijoComisionMedioPago { get; set; }
        public float ValorMinimoComisionMedioPago { get; set; }
        public float TasaImptoComisionMedioPago { get; set; }
        public float ValorPagoMinimo { get; set; }
        public float ValorPuntosMinimoCarrito { get; set; }

        public string redirecionAppUrl { get; set; }
    }



    /// <summary>
    /// Wraps the tax lines under a lowercase data property.
    /// </summary>
    public class ResponsePremiosImpuestos
    {
        public List<DataImpuesto> data { get; set; }
    }

    /// <summary>
    /// Tax and fee breakdown for one cart line, with money fields as float and Cantidad as an int
    /// count. Nothing here recomputes SubTotalItem or Total from the other fields, so they are only
    /// as consistent as whatever set them.
    /// </summary>
    public class DataImpuesto
    {

        public int Item { get; set; }
        public int IDPremio { get; set; }
        public int IDCatalogo { get; set; }
        public float ValorUnitario { get; set; }
        public int Cantidad { get; set; }
        public float PorcentajeImpuesto { get; set; }
        public float SubTotalItem { get; set; }
        public float ValorBase { get; set; }
        public float ValorImpuesto { get; set; }
        public float ValorComision { get; set; }
        public float ImpuestoComision { get; set; }
        public float PuntosEquivalentes { get; set; }
        public float PuntosUnidad { get; set; }
        public float Total { get; set; }
    }

    /// <summary>
    /// A numbered, named form and its list of fields. Each Campos entry describes how to show and
    /// check one input.
    /// </summary>
    public class RespuestaConfiguracionFormulario
    {
        public int NumFormulario { get; set; }
        public string NombreFormulario { get; set; }
        public List<Campos> Propiedades { get; set; }
    }

    public partial class Campos
    {
        public string Label { get; set; }
        public string NombreCampo { get; set; }
        public string TipoDato { get; set; }
        public bool Visible { get; set; }
        public bool Habilitado { get; set; }
        public bool Requerido { get; set; }
        public int Longitud { get; set; }
        public int Decimales { get; set; }
        public string ExpresionRegular { get; set; }
        public int IDGrupoInformacion { get; set; }
        public string VariablePellarel { get; set; }
        public string Mensaje { get; set; }
        public bool EsDinamico { get; set; }
        /// <summary>
        /// ListaTabla rows repeat NombreCampo and IDTabla, which lets each row be matched back to
        /// its field.
        /// </summary>
        public int IDTabla { get; set; }
        public List<ListaTabla> ListaTabla { get; set; }
        public string Placeholder { get; set; }
        public string GrupoInformacion { get; set; }

    }

    public class ListaTabla
    {
        public string Label { get; set; }
        public string NombreCampo { get; set; }
        public int IDTabla { get; set; }
        public string Codigo { get; set; }
        public string Descripcion1 { get; set; }
        public string SubCodigo { get; set; }

    }

    /// <summary>
    /// Address save request. It sends the caller's Usuario and Password together with the address,
    /// up to three phone numbers with extensions, x and y as ints, and several geographic IDs.
    /// Lowercase names such as direccion and zipcode sit beside PascalCase ones.
    /// </summary>
    public class SaveDireccionObjRest
    {
        public string Usuario {get;set;}
        public string Password {get;set;}
        public int IDRoleAutenticado {get;set;}
        public int IDTipoEquipoOrigen {get;set;}
        public int IDPersona {get;set;}
        public int IDDireccion {get;set;}
        public int IDTipoDireccion {get;set;}
        public string direccion {get;set;}
        public int IDCiudad {get;set;}
        public string Barrio {get;set;}
        public int IDFuente {get;set;}
        public bool Principal {get;set;}
        public bool Valida {get;set;}
        public bool Vigente {get;set;}
        public string zipcode {get;set;}
        public int IDTipoTelefono1 {get;set;}
        public string Telefono1 {get;set;}
        public string ExtTelefono1 {get;set;}
        public int IDTipoTelefono2 {get;set;}
        public string Telefono2 {get;set;}
        public string ExtTelefono2 {get;set;}
        public int IDTipoTelefono3 {get;set;}
        public string Telefono3 {get;set;}
        public string ExtTelefono3 {get;set;}
        public string observaciones { get; set; }
        public string DireccionEstandarizada { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int IDComuna { get; set; }
        public int IDBarrio { get; set; }
        public int IDCiudadGeo { get; set; }
        public int IDPrograma { get; set; }
    }
}
