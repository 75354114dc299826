namespace NorleTro.Helpers
{
    /// <summary>
    /// What the platform head tells the shared app about itself; the head registers its
    /// implementation with DependencyService before the app starts.
    /// </summary>
    public interface IAppParameters
    {
        int GetIdProgram();
        string GetAppName();
        string GetAppVersion();
        string GetOneSignalKey();
    }
}
