/*
 * Builds SOAP 1.1 envelope strings for operations in the loyalty portal web services namespace;
 * none of these methods sends anything. Each template is a verbatim string starting with the XML
 * declaration, which must stay the very first characters. String parameters pass through
 * SecurityElement.Escape, which turns &, <, >, quotes and apostrophes into entities, so user text
 * cannot break the XML. Integer parameters are inserted as they are. Templates passed to
 * String.Format would need literal braces doubled.
 */
using System;
using System.Security;

namespace NorleTro.Services
{
    public class UsuarioSoapService
    {
        /// <summary>
        /// Login envelope with user name, password and program id in placeholders 0 to 2; a user
        /// name "a&amp;b" is written as "a&amp;amp;b". Escape returns null for null, which
        /// String.Format writes as an empty element.
        /// </summary>
        private string IniciarSesionAfiliado_SoapRequest(string username, string password, int idprogram)
        {
            return String.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
            <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""https://www.loyaltyportal.example/PORTAL/WebServices/"">
                <soapenv:Header/>
                <soapenv:Body>
                  <web:IniciarSesionAfiliado>
                     <web:UserName>{0}</web:UserName>
                     <web:Password>{1}</web:Password>
                     <web:IDPrograma>{2}</web:IDPrograma>
                  </web:IniciarSesionAfiliado>
                </soapenv:Body>
            </soapenv:Envelope>", SecurityElement.Escape(username), SecurityElement.Escape(password), idprogram);
        }

        /// <summary>
        /// Takes no input, so the envelope is a constant and is not run through String.Format.
        /// </summary>
        private string GetTiposIdentificacion_SoapRequest()
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
            <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""https://www.loyaltyportal.example/PORTAL/WebServices/"" >
               <soapenv:Header/>
               <soapenv:Body>
                  <web:GetTiposIdentificacion/>
               </soapenv:Body>
            </soapenv:Envelope>";
        }

        

        /// <summary>
        /// Registration envelope with twelve placeholders, 0 to 11, filled in the argument order
        /// below. Any new field needs its index and argument added at the same position. The five
        /// int arguments go in unescaped; numeroIdentificacion, placeholder 7, is escaped even
        /// though it follows the int at 6.
        /// </summary>
        private string RegistrarAfiliado_SoapRequest(string userName, string password, string userId, string email, string preguntaSeguridad, string respuestaSeguridad, int idTipoIdentificacion, string numeroIdentificacion, int aceptaCondicion, int aceptaTerminos, int idPrograma, int idTipoEquipoOrigen)
        {
            return String.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
            <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""https://www.loyaltyportal.example/PORTAL/WebServices/"" >
               <soapenv:Header/>
               <soapenv:Body>
                  <web:RegistrarAfiliado>         
                     <web:UserName>{0}</web:UserName>         
                     <web:Password>{1}</web:Password>         
                     <web:UserID>{2}</web:UserID>         
                     <web:Email>{3}</web:Email>         
                     <web:PreguntaSeguridad>{4}</web:PreguntaSeguridad>         
                     <web:RespuestaSeguridad>{5}</web:RespuestaSeguridad>
                     <web:IDTipoIdentificacion>{6}</web:IDTipoIdentificacion>         
                     <web:NumeroIdentificacion>{7}</web:NumeroIdentificacion>
                     <web:AceptaCondicion>{8}</web:AceptaCondicion>
                     <web:AceptaTerminos>{9}</web:AceptaTerminos>
                     <web:IDPrograma>{10}</web:IDPrograma>
                     <web:IDTipoEquipoOrigen>{11}</web:IDTipoEquipoOrigen>
                  </web:RegistrarAfiliado>
               </soapenv:Body>
            </soapenv:Envelope>", SecurityElement.Escape(userName), SecurityElement.Escape(password), SecurityElement.Escape(userId), SecurityElement.Escape(email), SecurityElement.Escape(preguntaSeguridad), SecurityElement.Escape(respuestaSeguridad), idTipoIdentificacion, SecurityElement.Escape(numeroIdentificacion), aceptaCondicion, aceptaTerminos, idPrograma, idTipoEquipoOrigen);

        }

        /// <summary>
        /// Envelope asking for a user's security question; only the escaped user name goes in the
        /// Usuario element.
        /// </summary>
        private string ObtenerPreguntaSeguridadPassword_SoapRequest(string userName)
        {
            return String.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
            <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""https://www.loyaltyportal.example/PORTAL/WebServices/"">
               <soapenv:Header/>
               <soapenv:Body>
                  <web:ObtenerPreguntaSeguridadPassword>
                     <web:Usuario>{0}</web:Usuario>
                  </web:ObtenerPreguntaSeguridadPassword>
               </soapenv:Body>
            </soapenv:Envelope>", SecurityElement.Escape(userName));
        }

        /// <summary>
        /// Password recovery envelope pairing the user name with the escaped security answer.
        /// </summary>
        private string RecuperarClave_SoapRequest(string userName, string passwordAnswer)
        {
            return String.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
            <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""https://www.loyaltyportal.example/PORTAL/WebServices/"">
               <soapenv:Header/>
               <soapenv:Body>
                  <web:RecuperarClave>
                     <web:Usuario>{0}</web:Usuario>
                     <web:PasswordAnswer>{1}</web:PasswordAnswer>
                  </web:RecuperarClave>
               </soapenv:Body>
            </soapenv:Envelope>", SecurityElement.Escape(userName), SecurityElement.Escape(passwordAnswer));
        }

        /// <summary>
        /// Password change envelope carrying the user name, current password and new password, each
        /// escaped, in placeholders 0 to 2.
        /// </summary>
        private string CambiarClave_SoapRequest(string userName, string currentPassword,string newPassword)
        {
            return String.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
            <soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:web=""https://www.loyaltyportal.example/PORTAL/WebServices/"">
               <soapenv:Header/>
               <soapenv:Body>
                  <web:CambiarClave>
                     <web:Usuario>{0}</web:Usuario>
                     <web:Password>{1}</web:Password>
                     <web:NewPassword>{2}</web:NewPassword>
                  </web:CambiarClave>
               </soapenv:Body>
            </soapenv:Envelope>", SecurityElement.Escape(userName), SecurityElement.Escape(currentPassword), SecurityElement.Escape(newPassword));
        }
    }
}
