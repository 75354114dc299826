// Stand-in for the app's backend: home, account and points (issue 8): side menu, parametric menus, card, points summary and history, transactions, orders of the account.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    public static class HomeApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;

            // The program's card configuration (326: the home's points header labels).
            routes.Add("v1/programas/ConfiguracionTarjeta", call =>
                store.Where("configuracionesTarjeta", "IDPrograma", call.Session.IdPrograma)
                    .FirstOrDefault(c => (int)c["NumFormulario"] == call.QInt("idConfiguracion")));
        }
    }
}
