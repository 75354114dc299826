/*
 * Static helpers that call the remote API rooted at Constants.ApiSalesManago by POSTing JSON. Each
 * call builds a request object with the same credentials block: client id, api key, current Unix
 * time in seconds, owner, and a signature from GetSHA1. The object is serialised with Json.NET,
 * posted with a new HttpClient, and the reply body is deserialised into the method's response
 * type. Any exception is reported to App Center Crashes and swallowed, so callers get an empty
 * response object instead of an error. SMSendEvent also reads App.CurrentProgram and
 * App.SMContactID, so those must be set before events are sent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using NorleTro.Models.SalesManago;

namespace NorleTro.Services
{
    public  class SMService
    {
        /// <summary>
        /// Registers a contact with email and phone opt-in forced on, opt-outs forced off, API
        /// double opt-in and async both requested. It returns the parsed reply, or the preset empty
        /// SMResponseRegister if building, sending or parsing throws.
        /// </summary>
        public static async Task<SMResponseRegister> SMRegisterUser(SMContactUser contact)
        {
            // Preset so a failure before the assignment below still returns a non-null object; a
            // reply body of literal JSON null would still replace it with null.
            SMResponseRegister result = new SMResponseRegister();

            HttpClient httpClient = new HttpClient();

            try
            {
                //First we create the request to send
                SMCreateContact smcreateContact = new SMCreateContact()
                {
                    clientId = Constants.SMClientID,
                    apiKey = Constants.SMApiKey,
                    requestTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    sha = GetSHA1(Constants.SMApiKey + Constants.SMClientID + Constants.SMApiSecret),
                    owner = Constants.SMOwner,
                    contact = contact, 
                    forceOptIn = true,
                    forceOptOut = false,
                    forcePhoneOptIn = true,
                    forcePhoneOptOut = false,
                    useApiDoubleOptIn = true,
                    async = true

                };

                // The body is the request model as Json.NET serialises it, sent as UTF-8 with an
                // application/json content type.
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(smcreateContact), Encoding.UTF8, "application/json");
                // String.Format gets no arguments here, so it returns the concatenated base and
                // path unchanged as long as they hold no braces; a non-absolute result makes the
                // Uri constructor throw, which the catch absorbs.
                Uri uri = new Uri(String.Format(Constants.ApiSalesManago + Constants.SMApiRegisterUser));             

                // The HTTP status code is never checked, so an error status still flows into
                // deserialisation.
                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);
                // The headers are already awaited; .Result then waits for the body. A body that is
                // not valid JSON throws here and ends in the catch.
                result = JsonConvert.DeserializeObject<SMResponseRegister>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                // Logged only; execution continues to return whatever result holds.
                Crashes.TrackError(ex);
            }

            return result;

        }

        /// <summary>
        /// Sends an SMUpdateContact carrying the contact and newEmail, without the opt-in flags, to
        /// the same SMApiRegisterUser path as SMRegisterUser.
        /// </summary>
        public static async Task<SMResponseRegister> SMUpdateUserLogin(SMContactUser contact,string newEmail)
        {
            SMResponseRegister result = new SMResponseRegister();

            HttpClient httpClient = new HttpClient();

            try
            {
                //First we create the request to send
                SMUpdateContact smcreateContact = new SMUpdateContact()
                {
                    clientId = Constants.SMClientID,
                    apiKey = Constants.SMApiKey,
                    requestTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    sha = GetSHA1(Constants.SMApiKey + Constants.SMClientID + Constants.SMApiSecret),
                    owner = Constants.SMOwner,
                    newEmail=newEmail,
                    contact = contact,
                };

                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(smcreateContact), Encoding.UTF8, "application/json");
                Uri uri = new Uri(String.Format(Constants.ApiSalesManago + Constants.SMApiRegisterUser));

                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);
                result = JsonConvert.DeserializeObject<SMResponseRegister>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return result;

        }

        

        /// <summary>
        /// Like SMUpdateUserLogin but also sends custom properties and a birthday formatted as
        /// yyyyMMdd, so the fifth of March 1990 becomes "19900305". A null properties argument
        /// throws a NullReferenceException inside the try, so the call returns the empty result.
        /// </summary>
        public static async Task<SMResponseRegister> SMUpdateUser(SMContactUser contact, SMUpdateProperties properties, string newEmail, DateTime birthday)
        {
            SMResponseRegister result = new SMResponseRegister();

            HttpClient httpClient = new HttpClient();

            try
            {
                //First we create the request to send
                SMUpdateContact smcreateContact = new SMUpdateContact()
                {
                    clientId = Constants.SMClientID,
                    apiKey = Constants.SMApiKey,
                    requestTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    sha = GetSHA1(Constants.SMApiKey + Constants.SMClientID + Constants.SMApiSecret),
                    owner = Constants.SMOwner,
                    newEmail = newEmail,
                    contact = contact,
                    properties = properties.properties,
                    birthday = birthday.ToString("yyyyMMdd")
                };

                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(smcreateContact), Encoding.UTF8, "application/json");
                Uri uri = new Uri(String.Format(Constants.ApiSalesManago + Constants.SMApiRegisterUser));

                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);
                result = JsonConvert.DeserializeObject<SMResponseRegister>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return result;

        }

        /// <summary>
        /// Like SMUpdateUserLogin but also sends the province string, again to the
        /// SMApiRegisterUser path.
        /// </summary>
        public static async Task<SMResponseRegister> SMUpdateUserAddress(SMContactUser contact, string newEmail, string province)
        {
            SMResponseRegister result = new SMResponseRegister();

            HttpClient httpClient = new HttpClient();

            try
            {
                //First we create the request to send
                SMUpdateContact smcreateContact = new SMUpdateContact()
                {
                    clientId = Constants.SMClientID,
                    apiKey = Constants.SMApiKey,
                    requestTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    sha = GetSHA1(Constants.SMApiKey + Constants.SMClientID + Constants.SMApiSecret),
                    owner = Constants.SMOwner,
                    newEmail = newEmail,
                    contact = contact,
                    province = province
                };

                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(smcreateContact), Encoding.UTF8, "application/json");
                Uri uri = new Uri(String.Format(Constants.ApiSalesManago + Constants.SMApiRegisterUser));

                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);
                result = JsonConvert.DeserializeObject<SMResponseRegister>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return result;

        }

       

        /// <summary>
        /// Looks up one contact. The API field id takes a list, so the single clientID is wrapped
        /// in a one-element list, and the reply is parsed as SMResponseUser and posted to
        /// SMApiGetUserData.
        /// </summary>
        public static async Task<SMResponseUser> SMGetUserData(string clientID)
        {
            SMResponseUser result = new SMResponseUser();

            HttpClient httpClient = new HttpClient();

            try
            {
                List<string> lstClients = new List<string>();
                lstClients.Add(clientID);

                //We create the request to send
                SMGetUserDataRequest smGetUserData = new SMGetUserDataRequest()
                {
                    clientId = Constants.SMClientID,
                    apiKey = Constants.SMApiKey,
                    requestTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    sha = GetSHA1(Constants.SMApiKey + Constants.SMClientID + Constants.SMApiSecret),
                    owner = Constants.SMOwner,
                    id = lstClients
                };

                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(smGetUserData), Encoding.UTF8, "application/json");
                Uri uri = new Uri(String.Format(Constants.ApiSalesManago + Constants.SMApiGetUserData));

                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);

                result = JsonConvert.DeserializeObject<SMResponseUser>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return result;

        }


        /// <summary>
        /// Sends a contact event whose content is the caller's dictionary, serialised as a JSON
        /// object under contactEvent. The contact comes from App.SMContactID rather than a
        /// parameter, and opt-in is forced on.
        /// </summary>
        public static async Task<SMResponseEvent> SMSendEvent(Dictionary<string, object> diccionaryParameters)
        {
            SMResponseEvent result = new SMResponseEvent();

            HttpClient httpClient = new HttpClient();

            try
            {
                // When the program flag is false no request is made and the empty SMResponseEvent
                // is returned; a null App.CurrentProgram throws here and lands in the catch with
                // the same result.
                if (App.CurrentProgram.RegistrarSalesManago)
                {
                    //First we create the request to send
                    SMRequestEvents smrequestEvents = new SMRequestEvents()
                    {
                        clientId = Constants.SMClientID,
                        apiKey = Constants.SMApiKey,
                        requestTime = DateTimeOffset.Now.ToUnixTimeSeconds(),
                        sha = GetSHA1(Constants.SMApiKey + Constants.SMClientID + Constants.SMApiSecret),
                        owner = Constants.SMOwner,
                        contactId = App.SMContactID,
                        forceOptIn = true,
                        contactEvent = diccionaryParameters
                    };

                    HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(smrequestEvents), Encoding.UTF8, "application/json");
                    Uri uri = new Uri(String.Format(Constants.ApiSalesManago + Constants.SMApiSentEvent));

                    HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);
                    result = JsonConvert.DeserializeObject<SMResponseEvent>(response.Content.ReadAsStringAsync().Result);
                }
               
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return result;
        }


        /// <summary>
        /// Builds the request signature: the UTF-8 bytes of the input are hashed with SHA-1, giving
        /// 20 bytes that become 40 hex characters. Every caller passes api key, client id and
        /// secret without the request time, so the signature is the same for every request.
        /// </summary>
        public static string GetSHA1(String str)
        {
            byte[] data = new UTF8Encoding().GetBytes(str);
            SHA1CryptoServiceProvider sha1CryptoService = new SHA1CryptoServiceProvider();
            byte[] hashData = sha1CryptoService.ComputeHash(data);

            StringBuilder hashString = new StringBuilder();
            for (int i = 0; i < hashData.Length; i++)
            {
                // ToString("x") writes values below 16 as one digit, so 0x0A becomes "a"; the
                // padding turns it into "0a" and keeps every byte two characters wide.
                if (hashData[i] < 16)
                    hashString.Append("0");

                hashString.Append(hashData[i].ToString("x"));
            }

            // Upper-cases the hex, so "0a" ends up as "0A".
            return hashString.ToString().ToUpper();
        }
    }
}
