/*
 * Wraps a Xamarin.Auth OAuth2 authenticator for Google or Facebook sign-in and passes the outcome
 * to a delegate supplied by the caller. The constructor picks the endpoints and the completion
 * handler for the chosen network, then attaches the error handler they share. Platform code gets
 * the built authenticator through GetAuthenticator and feeds redirect URIs back through
 * OnPageLoading. On completion, each handler turns the account's properties into an OAuthToken and
 * reports success, or reports cancellation when the user was not authenticated.
 */
using System;
using Xamarin.Auth;
using NorleTro.Models;

namespace NorleTro.Services
{
    public class Authenticator
    {
        private const string AuthorizeUrlGoogle = "https://accounts.google.com/o/oauth2/auth";
        private const string AccessTokenUrlGoogle = "https://www.googleapis.com/oauth2/v4/token";

        private const string AuthorizeUrlFacebook = "https://m.facebook.com/dialog/oauth/";

        /// <summary>
        /// Used only for the Google authenticator; the Facebook one is built with native UI turned
        /// off.
        /// </summary>
        private const bool IsUsingNativeUi = true;

        private readonly OAuth2Authenticator _auth;
        private readonly IAuthenticatorDelegate _authenticationDelegate;

        public Authenticator(string clientId, string scope, string redirectUrl, RedesSociales red, IAuthenticatorDelegate authenticationDelegate)
        {
            try
            {
                _authenticationDelegate = authenticationDelegate;

                switch (red)
                {
                    case RedesSociales.Google:
                        // Supplying a token endpoint makes Xamarin.Auth exchange the returned
                        // authorization code for tokens; the client secret is passed as an empty
                        // string.
                        _auth = new OAuth2Authenticator(clientId, string.Empty, scope, new Uri(AuthorizeUrlGoogle), new Uri(redirectUrl), new Uri(AccessTokenUrlGoogle), null, IsUsingNativeUi);
                        _auth.Completed += OnAuthenticationGoogleCompleted;
                        break;

                    case RedesSociales.Facebook:
                        // There is no token endpoint here, so the access token is expected to come
                        // back directly in the redirect.
                        _auth = new OAuth2Authenticator(clientId, scope, new Uri(AuthorizeUrlFacebook), new Uri(redirectUrl), null, false);
                        _auth.Completed += OnAuthenticationFacebookCompleted;
                        break;
                    default:
                        // Any other network leaves _auth null with no handlers attached, so
                        // GetAuthenticator returns null and OnPageLoading throws.
                        return;
                }

                _auth.Title = " Facebook";
                _auth.AllowCancel = true;
                _auth.Error += OnAuthenticationFailed;
            }
            catch (Exception ex)
            {
                // A constructor failure is only written to the console; it is not rethrown to the
                // caller.
                Console.WriteLine(ex.Message);
            }
        }

        public OAuth2Authenticator GetAuthenticator()
        {
            return _auth;
        }

        public void OnPageLoading(Uri uri)
        {
            // Forwards a redirect URI caught by the platform so Xamarin.Auth can parse it and
            // raise Completed or Error.
            _auth.OnPageLoading(uri);
        }

        private void OnAuthenticationGoogleCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                // Both token_type and access_token must be in Account.Properties; if either key is
                // missing, the dictionary indexer throws inside the event handler.
                var oAuthToken = new OAuthToken
                {
                    TokenType = e.Account.Properties["token_type"],
                    AccessToken = e.Account.Properties["access_token"]
                };


                _authenticationDelegate.OnAuthenticationCompleted(oAuthToken);
            }
            else
            {
                _authenticationDelegate.OnAuthenticationCanceled();
            }
        }

        private void OnAuthenticationFacebookCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                // Only the access token is read here; TokenType stays unset.
                var oAuthToken = new OAuthToken
                {
                    AccessToken = e.Account.Properties["access_token"]
                };

                _authenticationDelegate.OnAuthenticationCompleted(oAuthToken);
            }
            else
            {
                _authenticationDelegate.OnAuthenticationCanceled();
            }
        }

        private void OnAuthenticationFailed(object sender, AuthenticatorErrorEventArgs e)
        {
            // The library's message and exception are passed on unchanged.
            _authenticationDelegate.OnAuthenticationFailed(e.Message, e.Exception);
        }
    }
}
