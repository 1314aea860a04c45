/*
 * Stand-in for Prism's event aggregator (an outside library that no registry here serves): one
 * event instance per type, subscribers called in order on Publish. A subscription made without
 * keeping the subscriber alive holds it weakly, as in Prism, and is dropped once it is collected.
 * Handlers run on the publishing thread, except for BackgroundThread ones, which run on the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Prism.Events
{
    /// <summary>
    /// Keeps one event object per type; each PubSubEvent stores its subscriptions in a list, and
    /// Publish first drops those whose weakly held target was collected, then calls a copy of the
    /// rest outside the lock. UIThread handlers are not marshalled in this stub, unlike Prism,
    /// which posts them to the UI synchronization context.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    /// <summary>
    /// Prism's token has a Dispose that unsubscribes; this stub's does not, and Unsubscribe matches
    /// the token by reference.
    /// </summary>
    public class SubscriptionToken
    {
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
        {
            var subscription = new Subscription(action, threadOption, keepSubscriberReferenceAlive);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(x => x.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(x => !x.IsAlive);
                subscriptions = _subscriptions.ToList();
            }
            foreach (var subscription in subscriptions)
            {
                subscription.Invoke(payload);
            }
        }

        private class Subscription
        {
            private readonly Action<TPayload> _strongAction;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly ThreadOption _threadOption;

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public bool IsAlive => _strongAction != null || _target == null || _target.IsAlive;

            public Subscription(Action<TPayload> action, ThreadOption threadOption, bool keepAlive)
            {
                _threadOption = threadOption;
                if (keepAlive || action.Target == null)
                {
                    _strongAction = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            public void Invoke(TPayload payload)
            {
                Action<TPayload> action = _strongAction;
                if (action == null)
                {
                    var target = _target.Target;
                    if (target == null)
                    {
                        return;
                    }
                    action = (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
                }

                if (_threadOption == ThreadOption.BackgroundThread)
                {
                    Task.Run(() => action(payload));
                }
                else
                {
                    action(payload);
                }
            }
        }
    }
}
