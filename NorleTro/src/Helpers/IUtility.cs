namespace NorleTro.Helpers
{
    /// <summary>
    /// Device service, resolved through DependencyService, that closes the app.
    /// </summary>
    public interface IUtility
    {
        void CloseApp();
    }
}
