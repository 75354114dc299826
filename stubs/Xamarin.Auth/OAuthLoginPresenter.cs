// Stand-in for Xamarin.Auth.Presenters.OAuthLoginPresenter, which shows the provider's sign-in UI.
// There is none here: Login completes at once, not authenticated (the user cancelled), through the
// authenticator's and the presenter's Completed.
using System;

namespace Xamarin.Auth.Presenters
{
    public class OAuthLoginPresenter
    {
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public void Login(Authenticator authenticator)
        {
            var e = new AuthenticatorCompletedEventArgs(null);
            authenticator?.OnCompleted(e);
            Completed?.Invoke(this, e);
        }
    }
}
