namespace NorleTro.Behaviors
{
    /// <summary>
    /// The views' own prefix for Prism's EventToCommandBehavior: runs Command when EventName fires.
    /// </summary>
    public class EventToCommandBehavior : Prism.Behaviors.EventToCommandBehavior
    {
    }
}
