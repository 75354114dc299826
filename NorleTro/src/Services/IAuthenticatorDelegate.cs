using System;
using NorleTro.Models;

namespace NorleTro.Services
{
    /// <summary>
    /// Receives the outcome of an Authenticator sign-in.
    /// </summary>
    public interface IAuthenticatorDelegate
    {
        void OnAuthenticationCompleted(OAuthToken token);

        void OnAuthenticationFailed(string message, Exception exception);

        void OnAuthenticationCanceled();
    }
}
