// Stand-in for Xamarin.Auth's authenticators (Google/Facebook sign-in). No provider is reachable
// here, so a sign-in started through OAuthLoginPresenter.Login completes not authenticated.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public delegate Task<string> GetUsernameAsyncFunc(IDictionary<string, string> accountProperties);

    public class Authenticator
    {
        public string Title { get; set; }

        public bool AllowCancel { get; set; }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        internal void OnCompleted(AuthenticatorCompletedEventArgs e)
        {
            Completed?.Invoke(this, e);
        }
    }

    public class OAuth2Authenticator : Authenticator
    {
        /// <summary>
        /// Every argument is dropped and nothing is read back, unlike Xamarin.Auth, which keeps
        /// them to build the authorization request and exchange the token.
        /// </summary>
        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl, GetUsernameAsyncFunc getUsernameAsync, bool isUsingNativeUI)
        {
        }

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl, GetUsernameAsyncFunc getUsernameAsync, bool isUsingNativeUI)
        {
        }

        /// <summary>
        /// The provider's redirect would finish the flow here; none comes on this machine.
        /// </summary>
        public void OnPageLoading(Uri url)
        {
        }
    }

    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account)
        {
            Account = account;
        }

        public Account Account { get; }

        public bool IsAuthenticated => Account != null;
    }

    public class AuthenticatorErrorEventArgs : EventArgs
    {
        public string Message { get; }

        public Exception Exception { get; }
    }
}
