using Prism.Events;

namespace NorleTro.Events
{
    /// <summary>
    /// Published with "reload" when a mission resource was uploaded or deleted, so that the
    /// mission pages reload.
    /// </summary>
    public class UpdateEvent : PubSubEvent<string>
    {
    }
}
