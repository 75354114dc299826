/*
 * Holds a token type and an access token as plain strings, with no expiry or refresh data.
 */
namespace NorleTro.Models
{
    public class OAuthToken
    {
        public string TokenType { get; set; }
        public string AccessToken { get; set; }
    }
}
