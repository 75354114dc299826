/*
 * Fetches profile data from Google and Facebook using an OAuth access token and deserializes the
 * JSON with Newtonsoft. Each method creates its own HttpClient and awaits a GET. Network and HTTP
 * errors from GetStringAsync reach the caller. The two info methods return null when
 * deserialization throws; otherwise they keep the raw JSON in JsonInfo.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using NorleTro.Models;
using Newtonsoft.Json;

namespace NorleTro.Services
{
    public class RedesSocialesService
    {
        public async Task<string> GetEmailGoogleAsync(string tokenType, string accessToken)
        {
            // The token type and token form the Authorization header; for example, the type Bearer
            // gives the header value "Bearer <token>".
            var request = new HttpClient
            {
                DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue(tokenType, accessToken) }
            };

            var response =
                await request.GetStringAsync("https://www.googleapis.com/userinfo/email?alt=json");

            // Reads Data.Email from the reply; a reply without a data object throws
            // NullReferenceException here.
            return JsonConvert.DeserializeObject<GoogleEmail>(response).Data.Email;
        }

        public async Task<GoogleInfo> GetInfoGoogleAsync(string tokenType, string accessToken)
        {
            var request = new HttpClient();

            // Here the token travels in the query string instead of a header, and tokenType is not
            // used.
            var response =
                await request.GetStringAsync("https://www.googleapis.com/plus/v1/people/me?access_token=" + accessToken);

            var result = new GoogleInfo();
            try
            {
                // A body of JSON null deserializes to null; setting JsonInfo on it then throws,
                // and the catch turns that into a null result.
                result = JsonConvert.DeserializeObject<GoogleInfo>(response);
                result.JsonInfo = response;
            }
            catch (Exception e)
            {
                return null;
            }

            return result;
        }

        public async Task<FacebookInfo> GetInfoFacebookAsync(string accessToken)
        {
            var request = new HttpClient();

            // Asks for a fixed list of profile fields, with the token appended as the last query
            // parameter.
            var response =
                await request.GetStringAsync(
                    "https://graph.facebook.com/v2.7/me/?fields=name,picture,work,website,religion,location,locale,link,cover,age_range,birthday,devices,email,first_name,last_name,gender,hometown,is_verified,languages&access_token=" +
                    accessToken);

            var result = new FacebookInfo();
            try
            {
                result = JsonConvert.DeserializeObject<FacebookInfo>(response);
                result.JsonInfo = response;
            }
            catch (Exception e)
            {
                return null;
            }


            return result;
        }
    }
}
