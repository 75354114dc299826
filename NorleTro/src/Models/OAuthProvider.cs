/*
 * Settings holders for social sign-in. OAuthProvider pairs a provider name with an untyped
 * AuthData dictionary. AuthDataFacebook and AuthDataGoogle hold each provider's client
 * credentials, with a read-only "email" scope.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models
{
    public class OAuthProvider
    {
        public string Name { get; set; }
        public Dictionary<Object, Object> AuthData{ get; set; }        
    }
    public class AuthDataFacebook
    {
        public string FACEBOOK_CLIENTID { get; set; }
        public string FACEBOOK_CLIENTSECRET { get; set; }
        public string Scope { get { return "email"; } }
        /// <summary>
        /// Fixed redirect address returned on every read. Unlike the Google redirect URLs, which
        /// are settable per platform, it cannot be changed.
        /// </summary>
        public string RedirectUrl { get { return "https://www.facebook.com/connect/login_success.html"; } }
    }

    public class AuthDataGoogle
    {
        public string GOOGLE_CLIENTID { get; set; }
        public string GOOGLE_CLIENTSECRET { get; set; }
        public string GOOGLE_IOS_CLIENTID { get; set; }
        public string GOOGLE_ANDROID_CLIENTID { get; set; }
        public string Scope { get { return "email"; } }
        public string RedirectUrlAndroid { get; set; }
        public string RedirectUrlIos { get; set; }
    }
}
