/*
 * Wraps the app's calls to its backend in one static class. Most public methods take a path from
 * Constants and pass their arguments to Get or Post, and both of those go through Send. Send
 * builds the URL from ApiUrlValeFielBase, the path and a query string made from an anonymous
 * object's properties. It also adds the token from Settings and parses the JSON answer into the
 * requested type. Methods whose callers can handle a missing answer wrap their task in Quiet,
 * which turns any failure into a fixed fallback; the others let the exception reach the caller. A
 * few reads also write to App's shared state: the current account, its point type and the store
 * link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using NorleTro.Models.SalesManago;
using NorleTro.ViewModels;

namespace NorleTro.DataAccess
{
    /// <summary>
    /// The app's own API. Every call goes to ApiUrlValeFielBase plus a path of Constants, with the
    /// session's bearer token: reads as GET with the arguments as query parameters (named as the
    /// arguments), the rest as POST with the request model as JSON body. An answer that is not a
    /// success throws with the server's ErrorData.Message; the members wrapped in Quiet answer null
    /// or an empty list instead, as their callers expect.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// One client serves every call, so connections are reused. Data that belongs to one call,
        /// such as the token, is set on each request message and never on the client's default
        /// headers, which this class leaves untouched.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// The setting NORLETRO_API_URL, ending with "/".
        /// </summary>
        public static string ApiUrlValeFielBase
        {
            get
            {
                // The variable is read on every access and never cached, so a change to it takes
                // effect on the next request. A missing or blank value falls back to a local
                // development server.
                var url = Environment.GetEnvironmentVariable("NORLETRO_API_URL");
                // Trim removes surrounding whitespace, so a value that ends in a stray newline
                // still gets the trailing-slash check right below.
                url = string.IsNullOrWhiteSpace(url) ? "http://localhost:5058/" : url.Trim();
                // This guarantees the trailing slash that Send relies on when it joins the base
                // and a path: a value ending in "v1" becomes "v1/", and one already ending in
                // "v1/" is kept as it is.
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>
        /// 1 production, 2 pre-production (shown beside the version).
        /// </summary>
        public static int Ambiente = 1;

        #region Session, member and program

        /// <summary>
        /// A member not found comes back with IdPersona 0 and the reason in LstErrores.
        /// </summary>
        public static Task<Afiliado> DatosAfiliadoUsuarioAsync(string usuario, string idPrograma)
        {
            // Quiet turns a failed call or an error status into null. Callers therefore have two
            // different cases to handle: null means the call failed, while IdPersona 0 means the
            // member was not found.
            return Quiet(Get<Afiliado>(Constants.AfiliadoUsuarioUrlRest, new { usuario, idPrograma }), null);
        }

        public static Task<Afiliado> DatosAfiliadoAsync(string usuario)
        {
            // The program id is sent as text in the form IdProgram.ToString() gives, and it ends
            // up as the idPrograma query parameter.
            return DatosAfiliadoUsuarioAsync(usuario, Constants.IdProgram.ToString());
        }

        /// <summary>
        /// The head's program, with the signed-in member's flags when a token is sent.
        /// </summary>
        public static Task<Program> GetProgramAsync()
        {
            // A failure gives null rather than an exception. The token that brings the member's
            // flags is added by Send whenever Settings holds one.
            return Quiet(Get<Program>(Constants.GetProgramUrlRest, new { idPrograma = Constants.IdProgram }), null);
        }

        /// <summary>
        /// The server answers a UserAccountMap: its Account becomes App.CurrentAccount (and its
        /// TipoPunto App.TipoPunto), its UserAccount is returned.
        /// </summary>
        public static async Task<UserAccount> GetCuentaMapUserAccountAsync(int idCuenta)
        {
            // This call is not quiet. An error status throws here, before App is touched, so a
            // failed call leaves the previous account and point type in place.
            var map = await Get<UserAccountMap>(Constants.GetCuentaMapUserAccountUrlRest, new { idCuenta });
            App.CurrentAccount = map.Account;
            // A map with no Account leaves both CurrentAccount and TipoPunto null.
            App.TipoPunto = map.Account?.TipoPunto;
            return map.UserAccount;
        }

        public static Task<ACPTerminosCondicionesReturn> AceptarTerminosCondiciones(AcpTerminosCondiciones request)
        {
            // A failed acceptance throws to the caller; it is not replaced by a fallback.
            return Post<ACPTerminosCondicionesReturn>(Constants.AceptarTerminosCondicionesUrlRest, request);
        }

        public static Task<UpdatePassword> ModificarClave(PostUpdatePassw request)
        {
            // A failure comes back as null here, unlike ModificarClavePost just below, which
            // throws.
            return Quiet(Post<UpdatePassword>(Constants.ModificarClaveUrlRest, request), null);
        }

        public static Task<ModificarClavePostReturn> ModificarClavePost(ModificarClavePos request)
        {
            return Post<ModificarClavePostReturn>(Constants.ModificarClavePostUrlRest, request);
        }

        public static Task<ResultUpdateDataUser> AuthorizeGenerate(EditUpdateDataUser request)
        {
            return Quiet(Post<ResultUpdateDataUser>(Constants.AuthorizeGenerateUrlRest, request), null);
        }

        public static Task<ResultUpdateDataUser> AuthorizeValidate(EditUpdateDataUser request)
        {
            return Quiet(Post<ResultUpdateDataUser>(Constants.AuthorizeValidateUrlRest, request), null);
        }

        /// <summary>
        /// The signed-in member's profile (from the token).
        /// </summary>
        public static Task<ResponseBase<EditUserResponse>> LeerInfoUserData()
        {
            // There are no arguments because the server identifies the member only from the
            // Authorization header. With no token in Settings, the request goes out without that
            // header.
            return Get<ResponseBase<EditUserResponse>>(Constants.LeerInfoUserDataUrlRest);
        }

        public static Task<ResultEditUser> UpdateUserIndo(EditUser request)
        {
            return Post<ResultEditUser>(Constants.UpdateUserIndoUrlRest, request);
        }

        public static Task<MenuParametric> GetParametricMenu(int idMenu)
        {
            return Quiet(Get<MenuParametric>(Constants.GetParametricMenuUrlRest, new { idMenu }), null);
        }

        public static Task<ConfiguracionTarjeta> GetConfiguracionTarjeta(int idPrograma, int idCuenta, int idConfiguracion)
        {
            // Not quiet: a missing card configuration or an error status throws to the caller.
            return Get<ConfiguracionTarjeta>(Constants.GetConfiguracionTarjetaUrlRest, new { idPrograma, idCuenta, idConfiguracion });
        }

        public static Task<RespuestaConfiguracionFormulario> GetFormulario(int idFormulario, int idPrograma)
        {
            return Quiet(Get<RespuestaConfiguracionFormulario>(Constants.GetFormularioUrlRest, new { idFormulario, idPrograma }), null);
        }

        public static Task<List<ParametersConcepts>> ParametrosConceptos(long idEmpresaPromotora, int idConcepto, int idCodigo)
        {
            return Quiet(Get<List<ParametersConcepts>>(Constants.ParametrosConceptosUrlRest, new { idEmpresaPromotora, idConcepto, idCodigo }), null);
        }

        public static Task<List<onboardData>> GetOnBoarding(int idPrograma)
        {
            // A failure gives an empty list rather than null, so callers can bind or loop without
            // a check. Every list call below that is wrapped with a new list behaves the same way.
            return Quiet(Get<List<onboardData>>(Constants.GetOnBoardingUrlRest, new { idPrograma }), new List<onboardData>());
        }

        public static Task<EstablecimientoNombres> EstablecimientosPorProgramas(int idPrograma)
        {
            return Get<EstablecimientoNombres>(Constants.EstablecimientosPorProgramasUrlRest, new { idPrograma });
        }

        public static Task<PersonaNombres> PersonasProgramas(int idPrograma)
        {
            return Get<PersonaNombres>(Constants.PersonasProgramasUrlRest, new { idPrograma });
        }

        /// <summary>
        /// The store's version of the app ("" when unknown), asked of the backend at the URL's path.
        /// </summary>
        public static async Task<string> GetVersionAndroidAsync(string playStoreUrl)
        {
            // Example: an answer {"version":"2.1.0"} gives "2.1.0". An answer without a version,
            // or a failed call, gives "".
            return (string)(await StoreAppAsync(playStoreUrl))?["version"] ?? "";
        }

        /// <summary>
        /// As GetVersionAndroidAsync; also sets App.urlAppStore from the answer's trackViewUrl.
        /// </summary>
        public static async Task<string> GetVersionAppleAsync(string itunesLookupUrl)
        {
            var app = await StoreAppAsync(itunesLookupUrl);
            // A missing trackViewUrl keeps whatever App.urlAppStore already held, so the link can
            // be replaced but is never cleared here.
            App.urlAppStore = (string)app?["trackViewUrl"] ?? App.urlAppStore;
            return (string)app?["version"] ?? "";
        }

        #endregion

        #region Reference lists

        public static Task<List<TablasReferenciales>> ConceptosReferenciales(int idConcepto, int idTabla, int idPrograma)
        {
            return Get<List<TablasReferenciales>>(Constants.ConceptosReferencialesUrlRest, new { idConcepto, idTabla, idPrograma });
        }

        public static Task<List<IdentificationType>> GetTiposIdentificacion()
        {
            return Get<List<IdentificationType>>(Constants.GetTiposIdentificacionUrlRest);
        }

        public static Task<List<IndicativeType>> GetIndicativosPaisAsync()
        {
            // No arguments; on failure it gives an empty list, so a picker simply shows no
            // entries.
            return Quiet(Get<List<IndicativeType>>(Constants.GetIndicativosPaisUrlRest), new List<IndicativeType>());
        }

        public static Task<List<RespuestaOperadores>> GetPaisesAsync(int idPrograma)
        {
            return Quiet(Get<List<RespuestaOperadores>>(Constants.GetPaisesUrlRest, new { idPrograma }), new List<RespuestaOperadores>());
        }

        public static Task<List<Ciudades>> GetDepartamentos(int idPais)
        {
            return Quiet(Get<List<Ciudades>>(Constants.GetDepartamentosUrlRest, new { idPais }), new List<Ciudades>());
        }

        public static Task<List<Ciudades>> GetDepartamentosAddress(int idPais)
        {
            return Quiet(Get<List<Ciudades>>(Constants.GetDepartamentosAddressUrlRest, new { idPais }), new List<Ciudades>());
        }

        /// <summary>
        /// Cities of a department; idPais 0 leaves the country to the department.
        /// </summary>
        public static Task<List<Ciudades>> GetCiudadesAddress(string idDepartamento, int idPais = 0)
        {
            // idDepartamento is text and is escaped into the query. With the default idPais, the
            // query carries idPais=0.
            return Quiet(Get<List<Ciudades>>(Constants.GetCiudadesAddressUrlRest, new { idDepartamento, idPais }), new List<Ciudades>());
        }

        public static Task<List<Cargo>> GetCargosNuevo(int idPrograma)
        {
            return Quiet(Get<List<Cargo>>(Constants.GetCargosNuevoUrlRest, new { idPrograma }), new List<Cargo>());
        }

        public static Task<List<Agencia>> GetEstacion(int idPrograma, int longitud, string idCiudad)
        {
            return Quiet(Get<List<Agencia>>(Constants.GetEstacionUrlRest, new { idPrograma, longitud, idCiudad }), new List<Agencia>());
        }

        public static Task<List<TipoDireccion>> GetTypeAddress(int idPrograma)
        {
            return Quiet(Get<List<TipoDireccion>>(Constants.GetTypeAddressUrlRest, new { idPrograma }), new List<TipoDireccion>());
        }

        public static Task<List<DatosGeneral>> GetCities()
        {
            // This and the two lists below have no fallback, so an error status reaches the caller
            // as an exception.
            return Get<List<DatosGeneral>>(Constants.GetCitiesUrlRest);
        }

        public static Task<List<DatosGeneral>> GetAddressType()
        {
            return Get<List<DatosGeneral>>(Constants.GetAddressTypeUrlRest);
        }

        public static Task<List<DatosGeneral>> GetPhoneTypes()
        {
            return Get<List<DatosGeneral>>(Constants.GetPhoneTypesUrlRest);
        }

        #endregion

        #region Account, points and transactions

        public static Task<List<FatherPointType>> GetCuentaTransacionAsync(int idCuenta)
        {
            return Get<List<FatherPointType>>(Constants.GetCuentaTransacionUrlRest, new { idCuenta });
        }

        public static Task<ResultPointsAccount> GetCuentaTransacionTipoAsync(int idCuenta)
        {
            return Get<ResultPointsAccount>(Constants.GetCuentaTransacionTipoUrlRest, new { idCuenta });
        }

        public static Task<List<transaccionAgrupado>> GetTransacionAgrupadoAsync(int idCuenta)
        {
            return Get<List<transaccionAgrupado>>(Constants.GetTransacionAgrupadoUrlRest, new { idCuenta });
        }

        public static Task<List<AccountTransactions>> GetTransaccionesCuenta(GetCuentaRequest request)
        {
            // A failure gives an empty list, whereas the orders call just below, GetPedidosCuenta,
            // throws instead.
            return Quiet(Post<List<AccountTransactions>>(Constants.GetTransaccionesCuentaUrlRest, request), new List<AccountTransactions>());
        }

        public static Task<List<AccountOrders>> GetPedidosCuenta(GetCuentaRequest request)
        {
            return Post<List<AccountOrders>>(Constants.GetPedidosCuentaUrlRest, request);
        }

        public static Task<List<Pedidos>> GetPedidosRest(int idCuenta)
        {
            return Get<List<Pedidos>>(Constants.GetRestPedidos, new { idCuenta });
        }

        public static Task<DatosImagenPerfil> GetImageCardAsync(string idCuenta)
        {
            return Quiet(Get<DatosImagenPerfil>(Constants.GetImageCardUrlRest, new { idCuenta }), null);
        }

        public static Task<List<AccountSecurityQuestion>> GetSecurityQuestions(GetSecQuest request)
        {
            return Post<List<AccountSecurityQuestion>>(Constants.GetSecurityQuestionsUrlRest, request);
        }

        public static Task<Cuenta_CodigoExternoResponse> VerificarCodigoExterno(int idCuenta, string codigo)
        {
            // codigo is escaped into the query, so spaces or symbols in a typed code reach the
            // server intact.
            return Get<Cuenta_CodigoExternoResponse>(Constants.VerificarCodigoExternoUrlRest, new { idCuenta, codigo });
        }

        #endregion

        #region Catalog, redemption and payment

        public static Task<List<CatalogProgram>> GetCatalogoValeFiel(GetCatalogoPrograma request)
        {
            return Post<List<CatalogProgram>>(Constants.GetCatalogoValeFielUrlRest, request);
        }

        public static Task<ObservableCollection<CatalogCategory>> GetCategoriasCatalogoValeFiel(GetCategoriasCatalogo request)
        {
            return Post<ObservableCollection<CatalogCategory>>(Constants.GetCategoriasCatalogoValeFielUrlRest, request);
        }

        /// <summary>
        /// One page from RegInicial; the first row's TotalRegs counts all rows.
        /// </summary>
        public static Task<List<CatalogAwards>> GetPermiosValeFiel(GetCatalogoPremios request)
        {
            // Paging is driven only by the request's RegInicial; this method sends it as it is and
            // adds nothing.
            return Post<List<CatalogAwards>>(Constants.GetPermiosValeFielUrlRest, request);
        }

        public static Task<PremiosDestacados> GetDestacados(GetCatalogoPremios request)
        {
            return Post<PremiosDestacados>(Constants.GetDestacadosUrlRest, request);
        }

        /// <summary>
        /// Success is Errores[0].IDCodigo 0, so the answer always carries one entry.
        /// </summary>
        public static Task<ResponseRedencion> PostRedencion(RequestRedencion request)
        {
            return Post<ResponseRedencion>(Constants.PostRedencionUrlRest, request);
        }

        public static Task<ResponseRedencionPagoMixto> PostRedencionMixPay(RequestRedencion request)
        {
            return Post<ResponseRedencionPagoMixto>(Constants.PostRedencionMixPayUrlRest, request);
        }

        public static async Task<List<DataImpuesto>> ImpuestosPremios(PremiosImpuestos request)
        {
            // Only the data list of the answer is returned; the rest of ResponsePremiosImpuestos
            // is dropped.
            return (await Post<ResponsePremiosImpuestos>(Constants.ImpuestosPremiosUrlRest, request)).data;
        }

        public static Task<ResponseParameterPayment> GetConfiguracionImpuestos()
        {
            return Get<ResponseParameterPayment>(Constants.GetConfiguracionImpuestosUrlRest);
        }

        /// <summary>
        /// (idCuenta, 1, 0) names point and money; (idCuenta, 0, money) converts money to points.
        /// </summary>
        public static Task<ExchangeRate> GetTasaDeCambioAsync(int idCuenta, int iPuntos, double iValor)
        {
            // iValor is a double that QueryString writes with the invariant culture, so 1500.5 is
            // sent as 1500.5 whatever the device's locale.
            return Get<ExchangeRate>(Constants.GetTasaDeCambioUrlRest, new { idCuenta, iPuntos, iValor });
        }

        public static Task<RedemptionRateOfChange> GetRedencionPuntosPorDinero(PostRedemptionRateOfChange request)
        {
            return Post<RedemptionRateOfChange>(Constants.GetRedencionPuntosPorDineroUrlRest, request);
        }

        /// <summary>
        /// The answer is a JSON string, shown to the member as it is.
        /// </summary>
        public static Task<string> AutorizadorCodigoRest(AutorizadorCodigoPost request)
        {
            // Send parses the body as JSON into a string, so a body of "\"ABC123\"" gives ABC123
            // without the quotes.
            return Post<string>(Constants.AutorizadorCodigoRest, request);
        }

        /// <summary>
        /// Merchants of the account; idComercio -1 is all of them.
        /// </summary>
        public static Task<List<Commerce>> GetComercioAsync(int idCuenta, int idComercio, int idIdioma)
        {
            return Get<List<Commerce>>(Constants.GetComercioUrlRest, new { idCuenta, idComercio, idIdioma });
        }

        /// <summary>
        /// The arguments are GetCatalogoPremios' fields in order, sent as that body, and idComercio.
        /// </summary>
        public static Task<List<BenefitsCommerce>> GetBenefitsComercioAsync(int idTipoCatalogo, string seleccionarTodos, int idCategoria, int regInicial,
            int puntosDesde, int puntosHasta, string nombre, int idOrdenamiento, int idPersona, int idCuenta, int idCatalogo, int idPersonaUsuario,
            string permitePtosVariables, string permiteAlianzas, int idComercio)
        {
            // bool.Parse accepts only "true" or "false", in any case and with surrounding spaces.
            // Anything else, including null, throws here at once. Because this method is not
            // async, that happens before any request is made and without a faulted task.
            var request = new GetCatalogoPremios
            {
                IDTipoCatalogo = idTipoCatalogo,
                SeleccionarTodos = bool.Parse(seleccionarTodos),
                IDCategoria = idCategoria,
                RegInicial = regInicial,
                PuntosDesde = puntosDesde,
                PuntosHasta = puntosHasta,
                Nombre = nombre,
                IDOrdenamientoNuevo = idOrdenamiento,
                IDPersona = idPersona,
                IDCuenta = idCuenta,
                IDCatalogo = idCatalogo,
                IDPersonaUsuario = idPersonaUsuario,
                PermitePtosVariables = bool.Parse(permitePtosVariables),
                PermiteAlianzas = bool.Parse(permiteAlianzas)
            };
            // idComercio goes in the query string, while the catalogue filter goes as the JSON
            // body.
            return Post<List<BenefitsCommerce>>(Constants.GetBenefitsComercioUrlRest, request, new { idComercio });
        }

        public static Task<List<Ubicaciones>> GetUbicaciones(int idPersona, string latitud, string longitud, int idPrograma)
        {
            // Latitude and longitude are strings. They go into the query as given: escaped, but
            // not reformatted.
            return Get<List<Ubicaciones>>(Constants.GetUbicacionesUrlRest, new { idPersona, latitud, longitud, idPrograma });
        }

        #endregion

        #region Missions, uploads and bills

        public static Task<UserMissions> GetMisionLeer(GetMisionLeer request)
        {
            return Post<UserMissions>(Constants.GetMisionLeerUrlRest, request);
        }

        public static Task<List<ActivityResource>> ActividadesRecursosLeer(GetRecActividad request)
        {
            return Post<List<ActivityResource>>(Constants.ActividadesRecursosLeerUrlRest, request);
        }

        public static Task<UploadMission> SubirRecursoMisiones(PostUploadMission request)
        {
            return Post<UploadMission>(Constants.SubirRecursoMisionesUrlRest, request);
        }

        /// <summary>
        /// Body: {Recurso: the V2Recursos, Archivo: the file in base64, NombreArchivo}.
        /// </summary>
        public static Task<ResponseV2Recursos> PostUploadRecursoV2(V2Recursos recurso, byte[] archivo, string rutaArchivo)
        {
            // Path.GetFileName keeps only the last segment of the path, so a rutaArchivo of
            // /storage/pics/bill.jpg is sent as bill.jpg.
            return Post<ResponseV2Recursos>(Constants.PostUploadRecursoV2UrlRest, new { Recurso = recurso, Archivo = archivo, NombreArchivo = Path.GetFileName(rutaArchivo) });
        }

        public static Task<RespuestaWS> DeletePhoto(int idImagen)
        {
            // The body is null, so Send adds no content: this POST is empty and idImagen travels
            // only in the query.
            return Post<RespuestaWS>(Constants.DeletePhotoUrlRest, null, new { idImagen });
        }

        public static Task<List<Bill>> GetBillsRestAsync(int idCuenta)
        {
            return Get<List<Bill>>(Constants.GetBillsRestUrlRest, new { idCuenta });
        }

        public static Task<BillDetail> GetBillsDetailAsync(int idCuenta, int idImagen)
        {
            return Get<BillDetail>(Constants.GetBillsDetailUrlRest, new { idCuenta, idImagen });
        }

        #endregion

        #region News and notifications

        /// <summary>
        /// The server answers NoticiasCyrivik.
        /// </summary>
        public static async Task<ObservableCollection<Noticia>> NoticiasPost(int idCuenta)
        {
            // The program id comes from Constants and not from a parameter, so the news is always
            // asked for this head's program.
            var answer = await Quiet(Post<NoticiasCyrivik>(Constants.GetNoticiasRest, new NoticiaPost { IDCuenta = idCuenta, IDPrograma = Constants.IdProgram }), null);
            // The result is null both when the call fails and when the answer has no list, so
            // callers cannot tell these apart. A non-null list is copied into a new observable
            // collection.
            return answer?.Noticias == null ? null : new ObservableCollection<Noticia>(answer.Noticias);
        }

        public static Task<List<Widget>> WidgetsPost(int idCuenta)
        {
            return Quiet(Get<List<Widget>>(Constants.WidgetsPostUrlRest, new { idCuenta }), null);
        }

        /// <summary>
        /// The server answers DataRestGetBanner.
        /// </summary>
        public static async Task<ObservableCollection<LstImagene>> GetBannerRestAsync(int idTipoMensaje, int idCuenta)
        {
            var answer = await Quiet(Get<DataRestGetBanner>(Constants.GetBannerRestUrlRest, new { idTipoMensaje, idCuenta }), null);
            // This follows the same pattern as NoticiasPost: a failed call or a missing
            // lstImagenes gives null, not an empty collection.
            return answer?.lstImagenes == null ? null : new ObservableCollection<LstImagene>(answer.lstImagenes);
        }

        public static Task<NotificationsRequest> GetNotificaciones(int idCuenta, int idPrograma)
        {
            return Get<NotificationsRequest>(Constants.GetNotificacionesUrlRest, new { idCuenta, idPrograma });
        }

        public static Task<NotificationsEntity> UpdateNotificaciones(int idCuenta, NotificationsEntity notificacion)
        {
            // The account id goes in the query and the notification itself as the body.
            return Post<NotificationsEntity>(Constants.UpdateNotificacionesUrlRest, notificacion, new { idCuenta });
        }

        /// <summary>
        /// Not awaited by its callers, so it never throws.
        /// </summary>
        public static Task<ResponseGuardarToken> PostGuardarToken(RequestGuardarToken request)
        {
            return Quiet(Post<ResponseGuardarToken>(Constants.PostGuardarTokenUrlRest, request), null);
        }

        #endregion

        #region Addresses and contacts

        public static Task<List<AddressObj>> GetAddressUser(int idCuenta)
        {
            return Quiet(Get<List<AddressObj>>(Constants.GetAddressUserUrlRest, new { idCuenta }), new List<AddressObj>());
        }

        public static Task<ResponseDireccion> PostCreateDireccion(AddressObj request)
        {
            return Post<ResponseDireccion>(Constants.PostCreateDireccionUrlRest, request);
        }

        public static Task<ResponseDireccion> UpdateDireccion(AddressObj request)
        {
            return Post<ResponseDireccion>(Constants.UpdateDireccionUrlRest, request);
        }

        public static Task<ResponseDireccion> DeleteDireccion(objDeleteDireccion request)
        {
            return Post<ResponseDireccion>(Constants.DeleteDireccionUrlRest, request);
        }

        public static Task<DireccionUsuario> GetDirecciones(GetCuentaLeer request)
        {
            return Post<DireccionUsuario>(Constants.GetDireccionesUrlRest, request);
        }

        public static Task<ResultContactos> GetListarContactoAsync(int idCuenta)
        {
            // A failure gives null here, while GetContactoUser below gives an empty list, so each
            // needs its own check.
            return Quiet(Get<ResultContactos>(Constants.GetListarContactoUrlRest, new { idCuenta }), null);
        }

        public static Task<List<ContactObj>> GetContactoUser(int idCuenta)
        {
            return Quiet(Get<List<ContactObj>>(Constants.GetContactoUserUrlRest, new { idCuenta }), new List<ContactObj>());
        }

        public static Task<ResultContactos> AgregarContacto(EditContacto request)
        {
            return Post<ResultContactos>(Constants.AgregarContactoUrlRest, request);
        }

        public static Task<ResultContactos> ActualizarContacto(EditContacto request)
        {
            return Post<ResultContactos>(Constants.ActualizarContactoUrlRest, request);
        }

        #endregion

        #region Public services, transfers, contact us and marketing

        public static Task<List<CategoriaServicio>> GetCategoriasServicio()
        {
            return Get<List<CategoriaServicio>>(Constants.GetCategoriasServicioUrlRest);
        }

        public static Task<List<Servicio>> GetServicios(int idCategoria, int idClasePremio)
        {
            return Get<List<Servicio>>(Constants.GetServiciosUrlRest, new { idCategoria, idClasePremio });
        }

        public static Task<List<RespuestaOperadores>> GetOperadoresCelularAsync()
        {
            return Get<List<RespuestaOperadores>>(Constants.GetOperadoresCelularUrlRest);
        }

        public static Task<ValidacionServicio> ValidarreferenciaPost(DataValidarServicio request)
        {
            // Not quiet: a reference the server rejects with an error status throws, carrying the
            // server's message.
            return Post<ValidacionServicio>(Constants.ValidarreferenciaPostUrlRest, request);
        }

        public static Task<ResponsePayService> PayServicePost(DataPayService request)
        {
            return Post<ResponsePayService>(Constants.PayServicePostUrlRest, request);
        }

        /// <summary>
        /// The scanned code is the destination account's Uuid.
        /// </summary>
        public static Task<ResponseValidateCode> ValidateCode(ValidateCodeObjRest request)
        {
            return Post<ResponseValidateCode>(Constants.ValidateCodeUrlRest, request);
        }

        public static Task<ResponseTransferCode> TransferCode(TransferbyCodeObjRest request)
        {
            return Post<ResponseTransferCode>(Constants.TransferCodeUrlRest, request);
        }

        /// <summary>
        /// lstErrores[0].Mensaje is always shown, so the answer always carries one entry.
        /// </summary>
        public static Task<ResponseComentario> PostGuardarContactenos(PostContactenos request)
        {
            return Post<ResponseComentario>(Constants.PostGuardarContactenosUrlRest, request);
        }

        /// <summary>
        /// Data.CodigoExterno empty means no marketing contact yet.
        /// </summary>
        public static Task<ResponseBase<SMConceptosCodigosHomologosEntity>> SMGetContact(SMContactAPI request)
        {
            // Quiet, so a failed lookup (null) is distinct from an answer whose CodigoExterno is
            // empty. SMSaveContact below throws instead.
            return Quiet(Post<ResponseBase<SMConceptosCodigosHomologosEntity>>(Constants.SMGetContactUrlRest, request), null);
        }

        public static Task<ResponseBase<SMConceptosCodigosHomologosEntity>> SMSaveContact(SMContactAPI request)
        {
            return Post<ResponseBase<SMConceptosCodigosHomologosEntity>>(Constants.SMSaveContactUrlRest, request);
        }

        #endregion

        #region HTTP

        private static Task<T> Get<T>(string path, object query = null)
        {
            // Query only, with no body, so Send sets no content on a GET.
            return Send<T>(HttpMethod.Get, path, query, null);
        }

        private static Task<T> Post<T>(string path, object body, object query = null)
        {
            // A null body is allowed and sends no content. A query, when given, is appended just
            // as for GET.
            return Send<T>(HttpMethod.Post, path, query, body);
        }

        private static async Task<T> Send<T>(HttpMethod method, string path, object query, object body)
        {
            // TrimStart avoids a double slash after the base, which always ends in "/": "/cuenta"
            // and "cuenta" both give base + "cuenta". The query string, or "", follows directly.
            using (var request = new HttpRequestMessage(method, ApiUrlValeFielBase + path.TrimStart('/') + QueryString(query)))
            {
                if (body != null)
                {
                    // The body is sent as UTF-8 text with the JSON media type, and Json.ToJson
                    // produces that text.
                    request.Content = new StringContent(Json.ToJson(body), Encoding.UTF8, "application/json");
                }

                if (!string.IsNullOrEmpty(Settings.jwtToken))
                {
                    // TryAddWithoutValidation inserts the stored token as it is, without the
                    // parsing the typed Authorization header would apply. An empty token sends no
                    // header at all.
                    request.Headers.TryAddWithoutValidation("Authorization", Settings.jwtToken);
                }

                using (var response = await Client.SendAsync(request))
                {
                    // The body is read before the status is checked, so the text of an error
                    // answer is available to ErrorMessage.
                    var text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        // Example: a 400 whose body is {"Message":"Saldo insuficiente"} throws
                        // with that text. A body that is not JSON, or has no Message, throws with
                        // the reason phrase, such as Bad Request.
                        throw new HttpRequestException(ErrorMessage(text) ?? response.ReasonPhrase);
                    }

                    // Any success status is parsed into T. A body that does not fit T throws a
                    // JSON exception, which Quiet also catches.
                    return JsonConvert.DeserializeObject<T>(text);
                }
            }
        }

        private static string QueryString(object query)
        {
            if (query == null)
            {
                // With no query object there is no "?" at all.
                return string.Empty;
            }

            // Every public property of the object becomes name=value, using the name as declared
            // and the value in invariant culture, escaped. For example, new { idCuenta = 7, codigo
            // = "A B" } gives ?idCuenta=7&codigo=A%20B. A null property is sent with an empty
            // value, as "codigo=".
            return "?" + string.Join("&", query.GetType().GetProperties().Select(p =>
                p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(query), CultureInfo.InvariantCulture) ?? string.Empty)));
        }

        private static string ErrorMessage(string text)
        {
            try
            {
                var message = JsonConvert.DeserializeObject<ErrorData>(text)?.Message;
                // An empty or missing Message gives null, so Send falls back to the reason phrase.
                return string.IsNullOrEmpty(message) ? null : message;
            }
            catch (JsonException)
            {
                // Bodies that are not JSON, or that do not fit the shape of ErrorData, land here.
                return null;
            }
        }

        /// <summary>
        /// The call's answer, or onFailure when it fails or answers null.
        /// </summary>
        private static async Task<T> Quiet<T>(Task<T> call, T onFailure) where T : class
        {
            try
            {
                // await binds before ??, so the answer is awaited first, and a null answer is
                // swapped for onFailure just as a failure is.
                return await call ?? onFailure;
            }
            catch (Exception)
            {
                // Every exception is caught, whether an HTTP error from Send, a JSON parse error
                // or a timeout. Because Send is async, even an error while building the request
                // surfaces in the task and is caught here.
                return onFailure;
            }
        }

        /// <summary>
        /// The store's entry for the app: the answer itself ({"version"}) or the first of its
        /// results ({"results": [{"version", "trackViewUrl"}]}); null when there is none.
        /// </summary>
        private static async Task<JToken> StoreAppAsync(string storeUrl)
        {
            // Only the path and query of the store URL are sent, to the backend's base. For
            // example, a URL whose path and query are /lookup?id=5 is requested as base +
            // "lookup?id=5".
            var answer = await Quiet(Get<JObject>(new Uri(storeUrl).PathAndQuery), null);
            // A results array with entries gives its first entry. An object without results, or
            // with an empty array, gives the object itself, whose missing version then reads as ""
            // in the callers above.
            return answer?["results"]?.FirstOrDefault() ?? answer;
        }

        #endregion
    }
}
