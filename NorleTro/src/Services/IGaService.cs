using NorleTro.Controls;

namespace NorleTro.Services
{
    /// <summary>
    /// Analytics device service GasCall logs through: the events of IAnalyticsService, plus who
    /// the user is.
    /// </summary>
    public interface IGaService : IAnalyticsService
    {
        void SetUserId(string userId);

        void SetUserName(string userName);
    }
}
