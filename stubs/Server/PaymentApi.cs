// Stand-in for the app's backend: codes, transfers, payments and recharges (issue 13): code redemption, transfers, points for money, services, recharges, contact us.
namespace NorleTro.Server
{
    public static class PaymentApi
    {
        public static void Map(Routes routes)
        {
            var store = routes.Store;
        }
    }
}
