/*
 * Holds one OAuth2 authenticator in a static field that any code in the process can read or
 * replace.
 */
using Xamarin.Auth;

namespace NorleTro.Services
{
    public class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator;
    }
}
