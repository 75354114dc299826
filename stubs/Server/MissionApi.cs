// Stand-in for the app's backend: missions, activities and receipts (issue 10): missions, activity resources and uploads, receipts.
namespace NorleTro.Server
{
    public static class MissionApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;
        }
    }
}
