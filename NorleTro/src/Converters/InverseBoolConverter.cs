namespace NorleTro.Converters
{
    /// <summary>
    /// The Helpers converter under the name NotificationDetailPage gives it.
    /// </summary>
    public class InverseBoolConverter : Helpers.InverseBoolConverter
    {
    }
}
