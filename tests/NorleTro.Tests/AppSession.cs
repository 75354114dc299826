using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using NorleTro.Platform;
using NorleTro.Server;
using Newtonsoft.Json.Linq;

namespace NorleTro.Tests
{
    /// <summary>
    /// The app as the Polar head starts it, on the phone stand-in, against the server stand-in
    /// started in-process on a free loopback port. One server serves the whole run (the app keeps its
    /// base URL for the process); each session starts from the seed and a fresh data folder.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        static readonly Lazy<(WebApplication App, Store Store)> server = new Lazy<(WebApplication, Store)>(() =>
        {
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var app = Backend.Create("http://127.0.0.1:0", store);
            app.StartAsync().GetAwaiter().GetResult();
            var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            store.BaseUrl = url.TrimEnd('/') + "/";
            Environment.SetEnvironmentVariable("NORLETRO_API_URL", store.BaseUrl);
            return (app, store);
        });

        readonly string dataFolder = Path.Combine(Path.GetTempPath(), "norletro-test-" + Guid.NewGuid().ToString("N"));

        public Store Store => server.Value.Store;

        /// <summary>The server stand-in's base URL, under which it gives every link.</summary>
        public string Url => Store.BaseUrl;

        /// <summary>The server stand-in's base URL, the store reset to the seed.</summary>
        public static string ResetServer()
        {
            server.Value.Store.Reset();
            return Environment.GetEnvironmentVariable("NORLETRO_API_URL");
        }

        public Screen Screen { get; private set; }

        /// <summary>Starts the app; <paramref name="signedInAs"/> restores that member's session as a
        /// previous sign-in left it; <paramref name="arrange"/> changes the store first.</summary>
        public static AppSession Start(string signedInAs = null, Action<Store> arrange = null)
        {
            var session = new AppSession();
            session.Store.Reset();
            arrange?.Invoke(session.Store);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", session.dataFolder);
            // A new process holds no account, no pending push, no checkout, no cached profile menu,
            // no marketing contact id and no store-version answer of an earlier run.
            App.CurrentUserAccount = null;
            App.SMContactID = null;
            App.IsUpdatedLastVersion = App.IsShowUpdatedLastVersion = false;
            App.NotificationData = null;
            ViewModels.CheckoutPageViewModel.Instance = null;
            App.CurrentItemsProfileMenu = null;
            if (signedInAs != null)
            {
                session.KeepSignIn(signedInAs);
            }
            session.Screen = Phone.Start<Polar.Droid.MainActivity>();
            return session;
        }

        /// <summary>Closes the app and opens it again on the same data folder and store.</summary>
        public void Restart()
        {
            Screen.Stop();
            Screen = Phone.Start<Polar.Droid.MainActivity>();
        }

        /// <summary>What a sign-in leaves in the app's settings.</summary>
        void KeepSignIn(string userName)
        {
            JObject person;
            string token;
            lock (Store.Gate)
            {
                person = Store.List("people").OfType<JObject>().Single(p => (string)p["UserName"] == userName);
                token = Store.OpenSession(person);
            }
            Helpers.Settings.UserName = userName;
            Helpers.Settings.Email = (string)person["Email"];
            Helpers.Settings.IdCuenta = (int)person["IDCuenta"];
            Helpers.Settings.IdPersonaAutenticada = (int)person["IDPersona"];
            Helpers.Settings.IdRol = 11; // the role the server signs members in with
            Helpers.Settings.jwtToken = "Bearer " + token;
        }

        public void Dispose()
        {
            Screen?.Stop();
            try
            {
                Directory.Delete(dataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
