using System;
using NorleTro.Helpers;
using Xamarin.Forms;

namespace NorleTro
{
    public partial class Constants
    {
        public Constants()

        {
        }

        public static  int SessionTime = 60;
        /// <summary>
        /// Resolved once, on first use of this class, through the platform's IAppParameters
        /// implementation; the service must already be registered by then or the type initializer
        /// throws.
        /// </summary>
        public static int IdProgram = DependencyService.Get<IAppParameters>().GetIdProgram();
        public static string AppName = DependencyService.Get<IAppParameters>().GetAppName();
        public static int IdAPlicacion = 1;
        public static int IdRoleAutenticado = 11;
        /// <summary>
        /// Origin device code sent to the backend, chosen by platform at start-up; every platform
        /// other than iOS falls into the second value.
        /// </summary>
        public static int EquipoOrigen = Device.RuntimePlatform == "iOS" ? 7 : 4;
        public static int IdConcepto = 52;
        public static int IdIdioma = 0;
        public static int IdRolDefault = 29;

        /// <summary>
        /// Lower bound on password length; a password of exactly this many characters is accepted.
        /// </summary>
        public static int MinPassLength = 8;

        public static string RecoverPassUrlRest = "v1/usuarios/RecuperarClave";
        public static string CodeRecoveryUrlRest = "v1/usuarios/RecuperarClave/VerificarCodigo";
        public static string ChangePassUrlRest = "v1/users/change-password";
        public static string RegisterRestUrl = "v1/usuarios/RegistrarAfiliado";
        public static string AfiliadoUsuarioUrlRest = "v1/usuarios/DatosAfiliado";
        public static string RegistroRedSocialUrlRest = "v1/usuarios/register/oauth";
        public static string LoginRedSocialUrlRest = "v1/usuarios/login/oauth";
        /// <summary>
        /// These paths begin with a slash while the v1 paths do not, so they are joined to a
        /// different base than the v1 routes.
        /// </summary>
        public static string GetNoticiasRest = "/noticias";
        public static string AutorizadorCodigoRest = "/Autorizador/codigo";
        public static string GetRestPedidos = "/cuenta/Pedidos";
        public static string loginUserv2 = "v1/usuarios/login/Afiliado";

        /// <summary>
        /// Name of the local resource under which redeemed QR codes are stored; renaming it orphans
        /// codes already saved.
        /// </summary>
        public static string RecursoLocalQrAlmacenados = "CodigosQrRedimidos";

        /// <summary>
        /// Read from the platform at type initialization, like the program id and app name above.
        /// </summary>
        public static string Version = DependencyService.Get<IAppParameters>().GetAppVersion();
        public static Color ErrorEntryColor = Color.FromHex("#E67B6F");
        public static Color LabelEntryColor = Color.FromHex("#909DA5");

        public static string MensajeConexion = "Por favor verifica tu conexión a Internet e intenta nuevamente";

        public static string TelefonoWhatsapp = "";

        /// <summary>
        /// Credentials for the marketing-automation service; requests are built from these and the
        /// owner below.
        /// </summary>
        public static string SMClientID = "YOUR_SALESMANAGO_CLIENT_ID";
        public static string SMApiSecret = "YOUR_SALESMANAGO_API_SECRET";
        public static string SMApiKey = "YOUR_SALESMANAGO_API_KEY";
        public static string SMOwner = "owner@sales.example";
        public static string ApiSalesManago = "https://www.salesmanago.pl/";
        public static string SMApiRegisterUser = "api/contact/upsert";
        public static string SMApiSentEvent = "api/v2/contact/addContactExtEvent";
        public static string SMApiGetUserData = "api/contact/basicById";

        /// <summary>
        /// Fixed tags naming an integration or a contact type; compared as strings, so spelling
        /// must match exactly.
        /// </summary>
        public static string ONESIGNAL = "ONESIGNAL";
        public static string SALESMANAGO = "SALESMANAGO";
        public static string CUSTOMER = "CUSTOMER";
        public static string PROSPECT = "PROSPECT";
        public static string PARTNER = "PARTNER";
        public static string OTHER = "OTHER";
        public static string UNKNOWN = "UNKNOWN";
    }
}
