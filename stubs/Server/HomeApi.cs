// Stand-in for the app's backend: home, account and points (issue 8): side menu, parametric menus, card, points summary and history, transactions, orders of the account.
namespace NorleTro.Server
{
    public static class HomeApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;
        }
    }
}
