/*
 * Static wrappers over the account REST API rooted at ApiUrlValeFiel. They cover password
 * recovery, registration by email or social network, login, generating, validating and logging in
 * with access-code tokens, and password change. Each method serializes its request object to JSON,
 * POSTs it with a new HttpClient and deserializes the reply into a response model. They differ in
 * how failures show: some return null, some return an empty default object, RegisterUserAsync maps
 * a 500 to an error code, and RegisterRedSocialAsync reports failures to App Center along with the
 * request JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using NorleTro.DataAccess;
using NorleTro.Models;

namespace NorleTro.Services
{
    public class Service
    {
        /// <summary>
        /// Static and writable, and every method reads it at call time, so changing it redirects
        /// all later requests.
        /// </summary>
        public static string ApiUrlValeFiel = DataAccess.DataAccess.ApiUrlValeFielBase;

        public static async Task<SendEmail> RecoverPassAsync(RecoveryRestObj data)
        {
            // On any exception this empty SendEmail is returned, not null.
            var result = new SendEmail();

            var client = new HttpClient();
            try
            {
                var json = JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                // string.Format with an empty argument changes the text only if the constant holds
                // a {0} placeholder; otherwise the URL is the base followed by the constant.
                var url = new Uri(string.Format(ApiUrlValeFiel + Constants.RecoverPassUrlRest, string.Empty));

                var response = await client.PostAsync(url, content);
                // The body is read synchronously through .Result after the awaited POST; the
                // status code is not checked, so any body is parsed as SendEmail.
                var responseResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SendEmail>(response.Content.ReadAsStringAsync().Result);
                result = responseResult;
            }
            catch (Exception ex)
            {

            }

            return result;
        }

        public static async Task<RegisterResponse> RegisterUserAsync(string nombre, string apellido, string userName, string password, string email, string preguntaSeguridad, string respuestaSeguridad,
            int idTipoIdentificacion, string numeroIdentificacion, bool aceptaTerminosCondicion, int idPrograma, int idTipoEquipoOrigen, string indicativo, string celular, string codExterno,
            string idClaseAfiliacion, string idCiudad, string idAgencia, string userId = null, string idPais = null)
        {
            // Unlike most methods here, this one has no try block, so network and parse exceptions
            // reach the caller.
            var result = new RegisterResponse();

            var client = new HttpClient();

            // AceptaCondicion and AceptaTerminos both take the single acceptance flag. The
            // identification country comes from idPais only in multi-country programs; otherwise
            // the program's own country id is used and idPais is ignored.
            var user = new Register()
            {
                UserName = userName,
                Password = password,
                UserId = userId,
                Email = email,
                PreguntaSeguridad = preguntaSeguridad,
                RespuestaSeguridad = respuestaSeguridad,
                NumeroIdentificacion = numeroIdentificacion,
                AceptaCondicion = aceptaTerminosCondicion,
                AceptaTerminos = aceptaTerminosCondicion,
                IdPrograma = idPrograma,
                IdTipoEquipoOrigen = idTipoEquipoOrigen,
                Nombres = nombre,
                Apellidos = apellido,
                Indicativo = indicativo,
                TelefonoMovil = celular,
                CodigoInvitacion = codExterno,
                IDPaisIdentificacion = (App.CurrentProgram.EsMultiPais) ? idPais : App.CurrentProgram.IdPais.ToString()
            };

            // Affiliation class, city and agency are set only when given, and the identification
            // type only when non-zero, so omitted values keep the defaults of Register.
            if (idClaseAfiliacion != null)
            {
                user.IDClaseAfiliacion = idClaseAfiliacion;
            }

            if (idCiudad != null)
            {
                user.IDCiudad = idCiudad;
            }

            if (idAgencia != null)
            {
                user.IDAgencia = idAgencia;
            }

            if (idTipoIdentificacion != 0)
            {
                user.IdTipoIdentificacion = idTipoIdentificacion;
            }

            var json = JsonConvert.SerializeObject(user);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var url = new Uri(string.Format(ApiUrlValeFiel + Constants.RegisterRestUrl, string.Empty));

            var response = await client.PostAsync(url, content);

            // A 500 reply is read as ErrorData, and its message goes into MensajeError with
            // IdError 1000 so callers can recognise it. Any other status, success or not, is
            // parsed as RegisterResponse.
            if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                ErrorData responseResult = JsonConvert.DeserializeObject<ErrorData>(response.Content.ReadAsStringAsync().Result);

                result.MensajeError = responseResult.Message;
                result.IdError = 1000;
            }
            else
            {
                var responseResult = JsonConvert.DeserializeObject<RegisterResponse>(response.Content.ReadAsStringAsync().Result);
                result = responseResult;
            }

            return result;
        }

        public static async Task<LoginResponse> LoginRedSocialAsync(LoginRedSocial login)
        {
            // Every status code's body is parsed as LoginResponse; null is returned only after an
            // exception.
            try
            {
                // The using blocks dispose of the client, the response and its content when the
                // method returns.
                using (var client = new HttpClient())
                {
                    var json = JsonConvert.SerializeObject(login);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var url = new Uri(string.Format(ApiUrlValeFiel + Constants.LoginRedSocialUrlRest, string.Empty));

                    using (var response = await client.PostAsync(url, content))
                    {
                        using (HttpContent content2 = response.Content)
                        {
                            return JsonConvert.DeserializeObject<LoginResponse>(await content2.ReadAsStringAsync());
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return null;
        }
        /// <summary>
        /// método para generar el token de los codigos de acceso
        /// </summary>
        public static async Task<ResultUpdateDataUser> AuthorizeGenerateOutToken(EditUpdateDataUser UserUpdateData)
        {
            // Null means failure, either a 500 reply or any exception. Any other reply, including
            // a 4xx, is parsed as ResultUpdateDataUser.
            var result = new ResultUpdateDataUser();
            var client = new HttpClient();
            try
            {
                // The path is joined directly onto the base URL, so the base must end with a
                // slash.
                string ApiUrl = ApiUrlValeFiel + "v1/authorize/generate";
                var url = new Uri(ApiUrl);

                var json = JsonConvert.SerializeObject(UserUpdateData);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await client.PostAsync(url, content);

                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorData responseResult = JsonConvert.DeserializeObject<ErrorData>(response.Content.ReadAsStringAsync().Result);

                    result = null;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ResultUpdateDataUser>(response.Content.ReadAsStringAsync().Result);
                }
                return result;
            }
            catch (Exception ex)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// método para validar el token de los codigos de acceso
        /// </summary>
        public static async Task<ResultUpdateDataUser> AuthorizeValidateOutToken(EditUpdateDataUser UserUpdateData)
        {
            // Same request and failure handling as AuthorizeGenerateOutToken, sent to the validate
            // endpoint.
            var result = new ResultUpdateDataUser();
            var client = new HttpClient();
            try
            {
                string ApiUrl = ApiUrlValeFiel + "v1/authorize/validate";
                var url = new Uri(ApiUrl);

                var json = JsonConvert.SerializeObject(UserUpdateData);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await client.PostAsync(url, content);

                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorData responseResult = JsonConvert.DeserializeObject<ErrorData>(response.Content.ReadAsStringAsync().Result);

                    result = null;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ResultUpdateDataUser>(response.Content.ReadAsStringAsync().Result);
                }
                return result;
            }
            catch (Exception ex)
            {
                result = null;
            }
            return result;
        }


        /// <summary>
        /// metodo para loguear el token de la tabla permisosusuarios
        /// </summary>
        public static async Task<ResultLoginCodeDataUser> AuthorizeLoginOutToken(EditUpdateDataUserLogin UserUpdateData)
        {
            // Same pattern again, sent to the login-code endpoint, with the reply parsed into
            // ResultLoginCodeDataUser.
            var result = new ResultLoginCodeDataUser();
            var client = new HttpClient();
            try
            {
                string ApiUrl = ApiUrlValeFiel + "v1/users/login-code";
                var url = new Uri(ApiUrl);

                var json = JsonConvert.SerializeObject(UserUpdateData);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await client.PostAsync(url, content);

                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorData responseResult = JsonConvert.DeserializeObject<ErrorData>(response.Content.ReadAsStringAsync().Result);
                    result = null;
                }
                else
                {
                    result = JsonConvert.DeserializeObject<ResultLoginCodeDataUser>(response.Content.ReadAsStringAsync().Result);
                }
                return result;
            }
            catch (Exception ex)
            {
                result = null;
            }
            return result;
        }

        public static async Task<RegisterResponse> RegisterRedSocialAsync(RegisterRedSocial register)
        {
            // Declared outside the try so that both failure paths can attach the serialized
            // request to the crash report.
            string json = "";
            try
            {
                using (var client = new HttpClient())
                {
                    json = JsonConvert.SerializeObject(register);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var url = new Uri(string.Format(ApiUrlValeFiel + Constants.RegistroRedSocialUrlRest, string.Empty));

                    using (var response = await client.PostAsync(url, content))
                    {
                        using (HttpContent content2 = response.Content)
                        {
                            // A non-success status is reported as an "Error Api" error carrying
                            // the request JSON, and null is returned.
                            if (!response.IsSuccessStatusCode)
                            {
                                Crashes.TrackError(new Exception("Error Api"), new Dictionary<string, string>
                                {
                                    {"dataUser", json}
                                });
                                return null;
                            }

                            return JsonConvert.DeserializeObject<RegisterResponse>(await content2.ReadAsStringAsync());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported the same way; json is still empty if serialization
                // itself failed.
                Crashes.TrackError(new Exception("Error Api"), new Dictionary<string, string>
                {
                    {"dataUser", json}
                });
            }

            return null;
        }

        public static async Task<LoginResponse> LoginUserAsync(LoginData dataLogin)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Sets the process-wide ServicePointManager protocol to TLS 1.2 before
                    // sending.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    var json = JsonConvert.SerializeObject(dataLogin);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var url = new Uri(string.Format(ApiUrlValeFiel + Constants.loginUserv2, string.Empty));

                    using (var response = await client.PostAsync(url, content))
                    {
                        using (HttpContent content2 = response.Content)
                        {
                            // A 400 reply is still parsed as LoginResponse so callers can read its
                            // contents. Other non-success statuses give null, and so do
                            // exceptions.
                            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                return JsonConvert.DeserializeObject<LoginResponse>(await content2.ReadAsStringAsync());
                            }

                            if (!response.IsSuccessStatusCode)
                            {
                                return null;
                            }

                            return JsonConvert.DeserializeObject<LoginResponse>(await content2.ReadAsStringAsync());
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return null;
        }

        public static async Task<BaseBool> ChangePasswordAsync(ChangePasswordData data)
        {
            var result = new BaseBool();

            var client = new HttpClient();
            try
            {
                var json = JsonConvert.SerializeObject(data);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var url = new Uri(string.Format(ApiUrlValeFiel + Constants.ChangePassUrlRest, string.Empty));

                var response = await client.PostAsync(url, content);
                // The status is not checked and any body is parsed as BaseBool; an exception gives
                // null instead of the default object.
                var responseResult = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseBool>(response.Content.ReadAsStringAsync().Result);
                result = responseResult;
            }
            catch (Exception ex)
            {
                result = null;

            }

            return result;
        }
    }
}
