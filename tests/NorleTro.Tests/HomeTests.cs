using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NorleTro.Server;
using Xunit;

namespace NorleTro.Tests
{
    // Jobs 20-30: the tabs, the home (balance, feeds, service menu), my account, the card, the
    // password change, the points summary and the transactions.
    public class HomeTests : IDisposable
    {
        AppSession app;

        public void Dispose() => app?.Dispose();

        static JObject Account(Store store, int id) => store.Account(id);

        /// <summary>Signed in as ana, on the home tab once it has loaded.</summary>
        string Home(Action<Store> arrange = null)
        {
            app = AppSession.Start(signedInAs: "ana", arrange: arrange);
            app.Screen.WaitFor("Productos destacados");
            app.Screen.WaitIdle();
            return app.Screen.Text;
        }

        [Fact]
        public void SignedInStartShowsTheTabsWithTheMembersNameAndBalance()
        {
            var screen = Home(store => Account(store, 1001)["SaldoPuntos"] = 31500.7);

            Assert.StartsWith("== MainPage: Inicio ==", screen);
            Assert.Contains("tabs: [Inicio] | Catálogo | Carrito | Perfil | Ayuda", screen);
            Assert.Contains("Hola Ana", screen);
            Assert.Contains("31,500\npuntos disponibles", screen);
            Assert.DoesNotContain("popup", screen);

            // The expiring toggle shows the first expiry entry, its date as dd/MM/yyyy.
            screen = app.Screen.Do("tap A vencer");
            Assert.Contains("3,200\npuntos a vencer el\n31/01/2027", screen);
            Assert.Contains("31,500\npuntos disponibles", app.Screen.Do("tap Disponibles"));

            Assert.Contains("tabs: Inicio | [Catálogo]", app.Screen.Do("tap Catálogo"));
            Assert.Contains("Hola Ana", app.Screen.Do("tap Inicio"));
        }
    }
}
