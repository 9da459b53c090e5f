/*
 * Stand-in for Prism 4's Microsoft.Practices.Prism.Events (Prism 4 is not served). Own code: an
 * event aggregator that keeps one event object per event type; Subscribe keeps a weak reference to
 * the subscriber, and Publish runs every live subscriber on the publishing thread.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        /// <summary>
        /// Prism 4 requires an EventBase type here; this stub takes any class with a parameterless
        /// constructor.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : class, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : class, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        /// <summary>
        /// Unlike Prism 4, which returns a SubscriptionToken and offers thread, strong-reference
        /// and filter overloads, this returns nothing, so a subscriber cannot unsubscribe.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (subscriptions) subscriptions.Add(new Subscription(action));
        }

        public void Publish(TPayload payload)
        {
            var live = new List<Action<TPayload>>();
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s =>
                {
                    var action = s.GetAction();
                    if (action == null) return true;
                    live.Add(action);
                    return false;
                });
            }
            foreach (var action in live) action(payload);
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> staticAction;
            private readonly WeakReference target;
            private readonly MethodInfo method;

            public Subscription(Action<TPayload> action)
            {
                if (action.Target == null) staticAction = action;
                else { target = new WeakReference(action.Target); method = action.Method; }
            }

            public Action<TPayload> GetAction()
            {
                if (staticAction != null) return staticAction;
                var subscriber = target.Target;
                return subscriber == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), subscriber, method);
            }
        }
    }
}
