/*
 * Request and response shapes for a remote contact API. SMRequestEvents, SMCreateContact,
 * SMUpdateContact and SMGetUserDataRequest derive from SMBaseRequest, so each carries clientId,
 * apiKey, requestTime, sha and owner alongside its own payload. That payload is a contact, an
 * event map or a list of ids. Replies derive from SMBaseResponse's success flag and message list.
 * SMUpdateProperties, SMConceptosCodigosHomologosEntity and SMContactAPI stand apart and do not
 * inherit those fields.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models.SalesManago
{
    public class SMBaseRequest
    {
        public string clientId { get; set; }
        public string apiKey { get; set; }
        public long requestTime { get; set; }
        public string sha { get; set; }
        public string owner { get; set; }
    }

    public class SMRequestEvents : SMBaseRequest
    {
        
        public string contactId { get; set; }
        public bool forceOptIn { get; set; }
        /// <summary>
        /// Event fields as a string-to-object map, so values keep their own types, unlike the
        /// string-only properties map in SMUpdateContact.
        /// </summary>
        public Dictionary<string,object> contactEvent { get; set; }

    }

    public class SMCreateContact : SMBaseRequest
    {
        public SMContactUser contact { get; set; }
        public bool forceOptIn { get; set; }
        public bool forceOptOut { get; set; }
        public bool forcePhoneOptIn { get; set; }
        public bool forcePhoneOptOut { get; set; }
        public bool useApiDoubleOptIn { get; set; }
        /// <summary>
        /// async is a contextual keyword in C#, so it is legal as a property name here.
        /// </summary>
        public bool async { get; set; }

    }
    public class SMUpdateContact : SMBaseRequest
    {
        public SMContactUser contact { get; set; }
        public Dictionary<string,string> properties { get; set; }
        public string newEmail { get; set; }
        public string birthday { get; set; }
        public string province { get; set; }
       

    }
    /// <summary>
    /// Does not derive from SMBaseRequest; it holds only a properties map and Pais.
    /// </summary>
    public class SMUpdateProperties
    {
        public Dictionary<string, string> properties { get; set; }

        public string Pais { get; set; }

    }
    public class SMContactUser
    {
        public string email { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string company { get; set; }
        /// <summary>
        /// externalId is an int here but a string in SMResponseRegister and SMResponseContact, so
        /// values read back need parsing before they are compared.
        /// </summary>
        public int externalId { get; set; }
        public string state { get; set; }
        public SMAddress address { get; set; }
    }
    public class SMGetUserDataRequest: SMBaseRequest
    {
        public List<string> id { get; set; }
    }
    public class SMBaseResponse
    {
        public bool success { get; set; }
        public List<string> message { get; set; }
    }
    public class SMResponseRegister: SMBaseResponse
    {
        public string contactId { get; set; }
        public string externalId { get; set; }
    }
    public class SMResponseEvent : SMBaseResponse
    {
        public int createdAmount { get; set; }
        public int failedAmount { get; set; }
    }
    public class SMResponseUser : SMBaseResponse
    {
        public List<SMResponseContact> contacts { get; set; }
    }
    public class SMResponseContact
    {
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        /// <summary>
        /// fax and lastVisit are typed object, so whatever shape arrives for them is kept untyped.
        /// </summary>
        public object fax { get; set; }
        public int score { get; set; }
        public string state { get; set; }
        public bool optedOut { get; set; }
        public bool optedOutPhone { get; set; }
        public bool deleted { get; set; }
        public bool invalid { get; set; }
        public string company { get; set; }
        public string externalId { get; set; }
        public SMAddress address { get; set; }
        public string contactId { get; set; }
        /// <summary>
        /// The birthday comes back split into year, month and day strings, while SMUpdateContact
        /// sends a single birthday string.
        /// </summary>
        public string birthdayYear { get; set; }
        public string birthdayMonth { get; set; }
        public string birthdayDay { get; set; }
        /// <summary>
        /// modifiedOn and createdOn are plain long numbers, not DateTime values.
        /// </summary>
        public long modifiedOn { get; set; }
        public long createdOn { get; set; }
        public object lastVisit { get; set; }
    }
    public class SMAddress
    {
        public string streetAddress { get; set; }
        public string zipCode { get; set; }
        public string city { get; set; }
        public string country { get; set; }
    }

    public class SMConceptosCodigosHomologosEntity
    {
        public int IDConcepto { get; set; }
        /// <summary>
        /// Uses Int16 for IDPrograma and Int64 for IDCodigo, unlike the int IDPrograma in
        /// SMContactAPI.
        /// </summary>
        public System.Int16 IDPrograma { get; set; }
        public int IDPersonaEmpresa { get; set; }
        public System.Int64 IDCodigo { get; set; }
        public int Secuencial { get; set; }
        public string CodigoExterno { get; set; }
        public string Dato1 { get; set; }
        public string Dato2 { get; set; }
        public string Observaciones { get; set; }
        public System.DateTime FechaActualizacion { get; set; }
    }

    /// <summary>
    /// Contact record keyed by program, person and account IDs plus ContactID, along with the
    /// origin device type and the sending OS.
    /// </summary>
    public class SMContactAPI
    {
        /// <summary>
        /// Id del programa al cual está afiliado el participante
        /// </summary>
        public int IDPrograma { get; set; }
        /// <summary>
        /// Número de Identificación del participante
        /// </summary>
        public int IDPersona { get; set; }
        /// <summary>
        /// Número de cuenta del participante
        /// </summary>
        public int IDCuenta { get; set; }
        /// <summary>
        /// 1 - BackOffice 2 -Mobile Apps, 3 - Web Client, 4. Web Service, 5. Tablet, 6. App Externa
        /// </summary>
        public int IDTipoEquipoOrigen { get; set; }
        /// <summary>
        /// Id del usuario, puede ser el email o telefono movil
        /// </summary>
        public string ContactID { get; set; }
        /// <summary>
        /// SO desde el cual se realiza el envío
        /// </summary>
        public string SO { get; set; }
        public string Observaciones { get; set; }
    }
}
