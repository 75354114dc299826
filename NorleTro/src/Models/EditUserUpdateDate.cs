/*
 * Holds request and response shapes for updating user data and for logging in with a code.
 * ResultContactos, ResultUpdateDataUser and ResultLoginCodeDataUser share one Code, Message and
 * Data layout. Their Data holds a list of contacts, a bool flag or a LoginResponse. The two
 * request types carry the same contact, code and source details, one with Spanish-style id names
 * and one with English ones.
 */
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class ResponseVal_Dinamic_Upt_User
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The validation reply can return the additional-data entries together with IsValid and
        /// Message.
        /// </summary>
        public List<DataAdicionalUpdateData> DataAdicional { get; set; }
    }

    public class EditUpdateDataUser
    {
        public int IDPrograma { get; set; }
        public int IDPersona { get; set; }
        public int IDCuenta { get; set; }
        public int IDConcepto { get; set; }
        public int IDTypeNotification { get; set; }
        public string ContactData { get; set; }
        public string Codigo { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// SourceTypeId is a string here, although the other ids in this class are ints.
        /// </summary>
        public string SourceTypeId { get; set; }
    }

    public class ResultEditUser
    {
        /// <summary>
        /// Errors can arrive as a list of code-and-message entries and also as one IDError and
        /// Error pair, so both may need checking.
        /// </summary>
        public List<ErroresData> Errores { get; set; }
        public int IDError { get; set; }
        public string Error { get; set; }
    }

    public class ResultContactos
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public List<EditContacto> Data { get; set; }
    }

    public class ResultUpdateDataUser
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public bool Data { get; set; }
    }

    public class ResultLoginCodeDataUser
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public LoginResponse Data { get; set; }
    }

    public class LoginData
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int IDPrograma { get; set; }
        public int IDTipoEquipoOrigen { get; set; }
    }

    public class EditUpdateDataUserLogin
    {
        /// <summary>
        /// Login variant of EditUpdateDataUser: it has no person, account or concept ids, only the
        /// program, notification type, contact data, code and source.
        /// </summary>
        public int ProgramId { get; set; }
        public int TypeNotificationId { get; set; }
        public string ContactData { get; set; }
        public string Code { get; set; }
        public string SourceTypeId { get; set; }
    }
}
