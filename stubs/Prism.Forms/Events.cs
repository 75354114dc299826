// Stands in for Prism: the event aggregator with publish/subscribe events.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public abstract class EventBase
    {
    }

    /// <summary>
    /// It is empty here and there is no Unsubscribe, so a subscription ends only when its target is
    /// collected (never for a static method); Prism's token can unsubscribe, also through Dispose.
    /// </summary>
    public class SubscriptionToken
    {
    }

    /// <summary>
    /// Subscribers are held weakly, as the methods of their objects: a view model that is gone
    /// receives nothing. Publish calls them on the publisher's thread.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        readonly List<(WeakReference Target, MethodInfo Method, Action<TPayload> Static)> _subscribers = new List<(WeakReference, MethodInfo, Action<TPayload>)>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action.Target == null ? (null, null, action) : (new WeakReference(action.Target), action.Method, null));
            }
            return new SubscriptionToken();
        }

        public void Publish(TPayload payload)
        {
            var actions = new List<Action<TPayload>>();
            lock (_subscribers)
            {
                foreach (var subscriber in _subscribers)
                {
                    object target = subscriber.Target?.Target;
                    if (subscriber.Static != null || target != null)
                    {
                        actions.Add(subscriber.Static ?? (Action<TPayload>)subscriber.Method.CreateDelegate(typeof(Action<TPayload>), target));
                    }
                }
                _subscribers.RemoveAll(subscriber => subscriber.Static == null && !subscriber.Target.IsAlive);
            }
            actions.ForEach(action => action(payload));
        }
    }

    internal sealed class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out EventBase found))
                {
                    _events[typeof(TEvent)] = found = new TEvent();
                }
                return (TEvent)found;
            }
        }
    }
}
