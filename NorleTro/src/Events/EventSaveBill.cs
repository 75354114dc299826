using Prism.Events;

namespace NorleTro.Events
{
    /// <summary>
    /// Published with "Bill" when a receipt was saved, so that the receipts list reloads.
    /// </summary>
    public class EventSaveBill : PubSubEvent<string>
    {
    }
}
