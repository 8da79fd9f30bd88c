// Stand-in for Prism's event aggregator (Prism.Events), which no registry here serves.
// Only the members 005_TALRARIO calls: IEventAggregator.GetEvent<T>(), PubSubEvent<T>.Subscribe/Unsubscribe/Publish.
// One event instance per event type; Publish calls every subscriber in the order they subscribed.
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

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (subscribers)
                subscribers.RemoveAll(s => s.Value == action);
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscribers)
                subscribers.RemoveAll(s => s.Key == token);
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] actions;
            lock (subscribers)
                actions = subscribers.ConvertAll(s => s.Value).ToArray();
            foreach (Action<TPayload> action in actions)
                action(payload);
        }
    }
}
