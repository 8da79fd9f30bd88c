// Stand-in for Prism's event aggregator (Prism.Events), which no registry here serves.
// Only the members 005_TALRARIO calls: IEventAggregator.GetEvent<T>() and PubSubEvent<T>.Subscribe.
// One event instance per event type; Subscribe keeps the handlers in the order they subscribed.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class SubscriptionToken
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<KeyValuePair<SubscriptionToken, Action<TPayload>>> subscribers =
            new List<KeyValuePair<SubscriptionToken, Action<TPayload>>>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            SubscriptionToken token = new SubscriptionToken();
            lock (subscribers)
                subscribers.Add(new KeyValuePair<SubscriptionToken, Action<TPayload>>(token, action));
            return token;
        }
    }
}
