// Stand-in for the app's backend: profile, addresses and contacts (issue 12): personal data, forms and reference lists, addresses, contacts.
namespace NorleTro.Server
{
    public static class ProfileApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;
        }
    }
}
