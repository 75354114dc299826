/*
 * Holds process-wide settings as public static fields: fixed ids and limits, REST path fragments,
 * colors, a user message, integration credentials and string tags, plus three values read from the
 * platform's IAppParameters service. None of the fields is const or readonly, so any code can
 * reassign one and every later reader sees the change. The static initializers run in textual
 * order as part of type initialization, and that must finish before any static field is read. So
 * even reading a plain path string first resolves IdProgram, AppName and Version through
 * DependencyService, and the platform implementation has to be registered before that first read.
 */
using System;
using NorleTro.Helpers;
using Xamarin.Forms;

namespace NorleTro
{
    public partial class Constants
    {
        /// <summary>
        /// The constructor does nothing, and every member shown is static, so an instance carries
        /// no state of its own.
        /// </summary>
        public Constants()

        {
        }

        /// <summary>
        /// A mutable default of 60; this class does not state its unit, so check how readers
        /// interpret it before changing it.
        /// </summary>
        public static  int SessionTime = 60;
        /// <summary>
        /// Resolved once, on first use of this class, through the platform's IAppParameters
        /// implementation; the service must already be registered by then or the type initializer
        /// throws.
        /// </summary>
        public static int IdProgram = DependencyService.Get<IAppParameters>().GetIdProgram();
        /// <summary>
        /// This is a second lookup of the same service, made after IdProgram in declaration order.
        /// If that earlier initializer throws, this line is never reached and the whole type fails
        /// to initialize.
        /// </summary>
        public static string AppName = DependencyService.Get<IAppParameters>().GetAppName();
        /// <summary>
        /// This is a fixed value, unlike IdProgram above, which comes from the platform.
        /// </summary>
        public static int IdAPlicacion = 1;
        /// <summary>
        /// It is a separate number from IdRolDefault further down, so code that picks one of the
        /// two sends a different role value.
        /// </summary>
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

        /// <summary>
        /// The account routes start here and, like the long v1 list below, carry no leading slash.
        /// </summary>
        public static string RecoverPassUrlRest = "v1/usuarios/RecuperarClave";
        public static string CodeRecoveryUrlRest = "v1/usuarios/RecuperarClave/VerificarCodigo";
        /// <summary>
        /// Its resource segment differs from the one shared by the other account routes here and by
        /// ModificarClaveUrlRest below, so the two password paths are not spelled alike.
        /// </summary>
        public static string ChangePassUrlRest = "v1/users/change-password";
        public static string RegisterRestUrl = "v1/usuarios/RegistrarAfiliado";
        public static string AfiliadoUsuarioUrlRest = "v1/usuarios/DatosAfiliado";
        /// <summary>
        /// This route and the next form the OAuth pair, one for registering and one for logging in.
        /// </summary>
        public static string RegistroRedSocialUrlRest = "v1/usuarios/register/oauth";
        public static string LoginRedSocialUrlRest = "v1/usuarios/login/oauth";
        /// <summary>
        /// These paths begin with a slash while the v1 paths do not, so they are joined to a
        /// different base than the v1 routes.
        /// </summary>
        public static string GetNoticiasRest = "/noticias";
        /// <summary>
        /// It has the same leading-slash form as GetNoticiasRest, so it is joined the same way as
        /// that path rather than as the v1 routes.
        /// </summary>
        public static string AutorizadorCodigoRest = "/Autorizador/codigo";
        public static string GetRestPedidos = "/cuenta/Pedidos";
        /// <summary>
        /// Despite the suffix in its name, the path itself sits under v1 like its neighbours.
        /// </summary>
        public static string loginUserv2 = "v1/usuarios/login/Afiliado";

        /// <summary>
        /// Paths of the DataAccess calls, one per member, joined to DataAccess.ApiUrlValeFielBase.
        /// </summary>
        public static string AceptarTerminosCondicionesUrlRest = "v1/usuarios/AceptarTerminosCondiciones";
        public static string LeerInfoUserDataUrlRest = "v1/usuarios/InfoUsuario";
        public static string UpdateUserIndoUrlRest = "v1/usuarios/ActualizarInfoUsuario";
        public static string ModificarClaveUrlRest = "v1/usuarios/ModificarClave";
        /// <summary>
        /// This shares its prefix with ModificarClaveUrlRest and differs only in the final segment,
        /// so a slip in that segment reaches the other endpoint.
        /// </summary>
        public static string ModificarClavePostUrlRest = "v1/usuarios/ModificarClaveRequerida";
        public static string AuthorizeGenerateUrlRest = "v1/authorize/generate";
        public static string AuthorizeValidateUrlRest = "v1/authorize/validate";
        public static string GetProgramUrlRest = "v1/programas/Programa";
        public static string GetParametricMenuUrlRest = "v1/programas/MenuParametrico";
        public static string GetConfiguracionTarjetaUrlRest = "v1/programas/ConfiguracionTarjeta";
        public static string GetFormularioUrlRest = "v1/programas/Formulario";
        public static string ParametrosConceptosUrlRest = "v1/programas/ParametrosConceptos";
        public static string GetOnBoardingUrlRest = "v1/programas/OnBoarding";
        public static string EstablecimientosPorProgramasUrlRest = "v1/programas/Establecimientos";
        public static string PersonasProgramasUrlRest = "v1/programas/Personas";
        /// <summary>
        /// The reference-data routes that follow are grouped by their second segment, which names
        /// the backend resource.
        /// </summary>
        public static string ConceptosReferencialesUrlRest = "v1/referencias/ConceptosReferenciales";
        public static string GetTiposIdentificacionUrlRest = "v1/referencias/TiposIdentificacion";
        public static string GetIndicativosPaisUrlRest = "v1/referencias/IndicativosPais";
        public static string GetPaisesUrlRest = "v1/referencias/Paises";
        public static string GetDepartamentosUrlRest = "v1/referencias/Departamentos";
        public static string GetDepartamentosAddressUrlRest = "v1/referencias/DepartamentosDireccion";
        /// <summary>
        /// Note how close this is to GetCitiesUrlRest below; the two point to different final
        /// segments.
        /// </summary>
        public static string GetCiudadesAddressUrlRest = "v1/referencias/Ciudades";
        public static string GetCargosNuevoUrlRest = "v1/referencias/Cargos";
        public static string GetEstacionUrlRest = "v1/referencias/Agencias";
        public static string GetTypeAddressUrlRest = "v1/referencias/TiposDireccion";
        /// <summary>
        /// It is a different route from GetCiudadesAddressUrlRest above, even though both concern
        /// cities.
        /// </summary>
        public static string GetCitiesUrlRest = "v1/referencias/CiudadesGeneral";
        /// <summary>
        /// It is likewise distinct from GetTypeAddressUrlRest above; the two differ only by the
        /// suffix on the last segment.
        /// </summary>
        public static string GetAddressTypeUrlRest = "v1/referencias/TiposDireccionGeneral";
        public static string GetPhoneTypesUrlRest = "v1/referencias/TiposTelefonoGeneral";
        public static string GetCuentaMapUserAccountUrlRest = "v1/cuentas/CuentaUsuario";
        public static string GetCuentaTransacionUrlRest = "v1/cuentas/TransaccionesPorTipo";
        public static string GetCuentaTransacionTipoUrlRest = "v1/cuentas/ResumenPuntos";
        public static string GetTransacionAgrupadoUrlRest = "v1/cuentas/PuntosPorMarca";
        public static string GetTransaccionesCuentaUrlRest = "v1/cuentas/Transacciones";
        public static string GetPedidosCuentaUrlRest = "v1/cuentas/PedidosCuenta";
        public static string GetImageCardUrlRest = "v1/cuentas/ImagenTarjeta";
        public static string GetSecurityQuestionsUrlRest = "v1/cuentas/PreguntasSeguridad";
        public static string VerificarCodigoExternoUrlRest = "v1/cuentas/VerificarCodigoExterno";
        public static string GetCatalogoValeFielUrlRest = "v1/catalogos/Catalogos";
        public static string GetCategoriasCatalogoValeFielUrlRest = "v1/catalogos/Categorias";
        public static string GetPermiosValeFielUrlRest = "v1/catalogos/Premios";
        public static string GetDestacadosUrlRest = "v1/catalogos/Destacados";
        /// <summary>
        /// This route and the next are two separate redemption endpoints, one for plain redemption
        /// and one for mixed payment.
        /// </summary>
        public static string PostRedencionUrlRest = "v1/redenciones/Redimir";
        public static string PostRedencionMixPayUrlRest = "v1/redenciones/RedimirPagoMixto";
        public static string ImpuestosPremiosUrlRest = "v1/pagos/ImpuestosPremios";
        public static string GetConfiguracionImpuestosUrlRest = "v1/pagos/ConfiguracionImpuestos";
        public static string GetTasaDeCambioUrlRest = "v1/pagos/TasaDeCambio";
        public static string GetRedencionPuntosPorDineroUrlRest = "v1/pagos/RedencionPuntosPorDinero";
        public static string GetComercioUrlRest = "v1/comercios/Comercios";
        public static string GetBenefitsComercioUrlRest = "v1/comercios/Beneficios";
        public static string GetUbicacionesUrlRest = "v1/comercios/Ubicaciones";
        public static string GetMisionLeerUrlRest = "v1/misiones/MisionLeer";
        public static string ActividadesRecursosLeerUrlRest = "v1/misiones/ActividadesRecursosLeer";
        /// <summary>
        /// Two upload routes share the final segment SubirRecurso under different resources, this
        /// one and PostUploadRecursoV2UrlRest on the next line, so the resource segment is what
        /// tells them apart.
        /// </summary>
        public static string SubirRecursoMisionesUrlRest = "v1/misiones/SubirRecurso";
        public static string PostUploadRecursoV2UrlRest = "v1/recursos/SubirRecurso";
        public static string DeletePhotoUrlRest = "v1/recursos/EliminarRecurso";
        public static string GetBillsRestUrlRest = "v1/facturas/Facturas";
        public static string GetBillsDetailUrlRest = "v1/facturas/DetalleFactura";
        /// <summary>
        /// It lives under v1/noticias, while GetNoticiasRest above is slash-led, so the two news
        /// paths are joined to different bases.
        /// </summary>
        public static string WidgetsPostUrlRest = "v1/noticias/Widgets";
        public static string GetBannerRestUrlRest = "v1/noticias/Banners";
        public static string GetNotificacionesUrlRest = "v1/notificaciones/Notificaciones";
        public static string UpdateNotificacionesUrlRest = "v1/notificaciones/ActualizarNotificacion";
        /// <summary>
        /// It is the only notification route that stores a token rather than reading or updating
        /// notifications.
        /// </summary>
        public static string PostGuardarTokenUrlRest = "v1/notificaciones/GuardarToken";
        public static string GetAddressUserUrlRest = "v1/direcciones/DireccionesCuenta";
        public static string PostCreateDireccionUrlRest = "v1/direcciones/CrearDireccion";
        public static string UpdateDireccionUrlRest = "v1/direcciones/ActualizarDireccion";
        public static string DeleteDireccionUrlRest = "v1/direcciones/EliminarDireccion";
        public static string GetDireccionesUrlRest = "v1/direcciones/DireccionesPersona";
        /// <summary>
        /// The contact routes that follow share the v1/contactos prefix.
        /// </summary>
        public static string GetListarContactoUrlRest = "v1/contactos/ListarContactos";
        public static string GetContactoUserUrlRest = "v1/contactos/ContactosCuenta";
        public static string AgregarContactoUrlRest = "v1/contactos/AgregarContacto";
        public static string ActualizarContactoUrlRest = "v1/contactos/ActualizarContacto";
        public static string GetCategoriasServicioUrlRest = "v1/servicios/Categorias";
        public static string GetServiciosUrlRest = "v1/servicios/Servicios";
        public static string GetOperadoresCelularUrlRest = "v1/servicios/OperadoresCelular";
        public static string ValidarreferenciaPostUrlRest = "v1/servicios/ValidarReferencia";
        public static string PayServicePostUrlRest = "v1/servicios/Pagar";
        /// <summary>
        /// The two transfer routes share a prefix, one validating a code and one performing the
        /// transfer.
        /// </summary>
        public static string ValidateCodeUrlRest = "v1/transferencias/ValidarCodigo";
        public static string TransferCodeUrlRest = "v1/transferencias/Transferir";
        public static string PostGuardarContactenosUrlRest = "v1/contactenos/Guardar";
        /// <summary>
        /// These two go through the v1 backend base, unlike the direct marketing-service paths
        /// further down, which are joined to ApiSalesManago instead.
        /// </summary>
        public static string SMGetContactUrlRest = "v1/salesmanago/Contacto";
        public static string SMSaveContactUrlRest = "v1/salesmanago/GuardarContacto";

        /// <summary>
        /// Name of the local resource under which redeemed QR codes are stored; renaming it orphans
        /// codes already saved.
        /// </summary>
        public static string RecursoLocalQrAlmacenados = "CodigosQrRedimidos";

        /// <summary>
        /// Read from the platform at type initialization, like the program id and app name above.
        /// </summary>
        public static string Version = DependencyService.Get<IAppParameters>().GetAppVersion();
        /// <summary>
        /// Each hex string is parsed once, at type initialization. A six-digit #RRGGBB value
        /// carries no alpha, so both colors are fully opaque.
        /// </summary>
        public static Color ErrorEntryColor = Color.FromHex("#E67B6F");
        public static Color LabelEntryColor = Color.FromHex("#909DA5");

        /// <summary>
        /// This is user-facing text shown when there is no connection. It is kept here so it has
        /// one wording across screens.
        /// </summary>
        public static string MensajeConexion = "Por favor verifica tu conexión a Internet e intenta nuevamente";

        public static string TelefonoWhatsapp = "";

        /// <summary>
        /// Credentials for the marketing-automation service; requests are built from these and the
        /// owner below.
        /// </summary>
        public static string SMClientID = "YOUR_SALESMANAGO_CLIENT_ID";
        /// <summary>
        /// Kept beside SMClientID above; the secret, key and owner travel together in the
        /// marketing-service requests.
        /// </summary>
        public static string SMApiSecret = "YOUR_SALESMANAGO_API_SECRET";
        public static string SMApiKey = "YOUR_SALESMANAGO_API_KEY";
        public static string SMOwner = "owner@sales.example";
        /// <summary>
        /// This absolute base ends in a slash, and the three relative paths below start without
        /// one. Joining them, for example base plus api/contact/upsert, gives exactly one slash at
        /// the seam.
        /// </summary>
        public static string ApiSalesManago = "https://www.salesmanago.pl/";
        public static string SMApiRegisterUser = "api/contact/upsert";
        /// <summary>
        /// Only this path carries a version segment; the other two sit directly under api/contact.
        /// </summary>
        public static string SMApiSentEvent = "api/v2/contact/addContactExtEvent";
        public static string SMApiGetUserData = "api/contact/basicById";

        /// <summary>
        /// Fixed tags naming an integration or a contact type; compared as strings, so spelling
        /// must match exactly.
        /// </summary>
        public static string ONESIGNAL = "ONESIGNAL";
        /// <summary>
        /// Each tag's value equals its own field name, so a logged value maps back to its field
        /// directly.
        /// </summary>
        public static string SALESMANAGO = "SALESMANAGO";
        /// <summary>
        /// The five values from here to the end form one set, and OTHER and UNKNOWN are separate
        /// members of it, so they are not interchangeable.
        /// </summary>
        public static string CUSTOMER = "CUSTOMER";
        public static string PROSPECT = "PROSPECT";
        public static string PARTNER = "PARTNER";
        public static string OTHER = "OTHER";
        public static string UNKNOWN = "UNKNOWN";
    }
}
