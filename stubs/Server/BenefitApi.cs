// Stand-in for the app's backend: benefits, news and notifications (issue 11): merchants, benefits, locations, banners, news, widgets.
namespace NorleTro.Server
{
    public static class BenefitApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;
        }
    }
}
