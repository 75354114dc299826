/*
 * Holds the shapes an error response may take: exception details, a bad-request body with several
 * alternative error keys, and a code-and-message entry.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class ErrorData
    {
        public string ErrorId { get; set; }
        public string Message { get; set; }
        public string ExceptionMessage { get; set; }
        public string ExceptionType { get; set; }
        public string RequestUri { get; set; }
        public string StackTrace { get; set; }
    }

    /// <summary>
    /// Message and Mensaje, and likewise Errores, Error and LstErrores, are alternatives. When a
    /// body is read into this type, only the keys it actually carries get filled and the rest stay
    /// null.
    /// </summary>
    public class BadRequestTemp
    {
        public string Message { get; set; }
        public string Mensaje { get; set; }
        public Error Errores { get; set; }
        public Error Error { get; set; }
        public List<Error> LstErrores { get; set; }
    }

    /// <summary>
    /// Same code-and-message shape as ErroresData and ResponseDireccion, but the code property is
    /// spelled IdCodigo.
    /// </summary>
    public class ErrorCyrivik
    {
        public int IdCodigo { get; set; }
        public string Mensaje { get; set; }
    }
}
