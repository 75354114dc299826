// Stand-in for the app's backend: catalog, cart and redemption (issue 9): catalogs, categories, awards, featured, security questions, orders, taxes and mixed payment.
namespace NorleTro.Server
{
    public static class CatalogApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;
        }
    }
}
