// Stand-in for Caliburn.Micro's WPF framework (not served by the package registry), written for
// this project's callers and views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    /// <summary>Implemented by a subscriber for each message type it handles.</summary>
    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);
        void Unsubscribe(object subscriber);
        void Publish(object message);
    }

    /// <summary>
    /// Delivers each published message to every live subscriber that implements IHandle&lt;T&gt;
    /// for the message's type or one of its base types or interfaces. Subscribers are held weakly,
    /// so screens that subscribe in their constructor and never unsubscribe can still be collected.
    /// Delivery happens on the UI thread when there is one, in subscription order.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private static readonly Dictionary<Type, KeyValuePair<Type, MethodInfo>[]> HandlersByType =
            new Dictionary<Type, KeyValuePair<Type, MethodInfo>[]>();

        private readonly List<WeakReference> subscribers = new List<WeakReference>();

        public virtual void Subscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            lock (subscribers)
            {
                subscribers.RemoveAll(x => !x.IsAlive);
                if (!subscribers.Any(x => ReferenceEquals(x.Target, subscriber)))
                {
                    subscribers.Add(new WeakReference(subscriber));
                }
            }
        }

        /// <summary>Does nothing for null or for an object that isn't subscribed.</summary>
        public virtual void Unsubscribe(object subscriber)
        {
            lock (subscribers)
            {
                subscribers.RemoveAll(x => !x.IsAlive || ReferenceEquals(x.Target, subscriber));
            }
        }

        public virtual void Publish(object message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            object[] live;
            lock (subscribers)
            {
                subscribers.RemoveAll(x => !x.IsAlive);
                live = subscribers.Select(x => x.Target).Where(x => x != null).ToArray();
            }

            UiThread.Run(() =>
            {
                foreach (var subscriber in live)
                {
                    // A subscriber that unsubscribed while an earlier one handled the message
                    // (a screen closed by a navigation) no longer receives it.
                    if (!IsSubscribed(subscriber))
                    {
                        continue;
                    }

                    foreach (var handler in HandlersOf(subscriber.GetType()))
                    {
                        if (handler.Key.IsInstanceOfType(message))
                        {
                            Invoke(handler.Value, subscriber, message);
                        }
                    }
                }
            });
        }

        private bool IsSubscribed(object subscriber)
        {
            lock (subscribers)
            {
                return subscribers.Any(x => ReferenceEquals(x.Target, subscriber));
            }
        }

        private static IEnumerable<KeyValuePair<Type, MethodInfo>> HandlersOf(Type subscriberType)
        {
            lock (HandlersByType)
            {
                KeyValuePair<Type, MethodInfo>[] handlers;
                if (!HandlersByType.TryGetValue(subscriberType, out handlers))
                {
                    handlers = subscriberType.GetInterfaces()
                        .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IHandle<>))
                        .Select(x => new KeyValuePair<Type, MethodInfo>(x.GetGenericArguments()[0], x.GetMethod("Handle")))
                        .ToArray();
                    HandlersByType[subscriberType] = handlers;
                }

                return handlers;
            }
        }

        private static void Invoke(MethodInfo handle, object subscriber, object message)
        {
            try
            {
                handle.Invoke(subscriber, new[] { message });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
