// Replacement for Prism 4.1's Microsoft.Practices.Prism.Events.CompositePresentationEvent<TPayload>:
// an event of the event aggregator whose subscribers receive a payload of type TPayload.
using System;

namespace Microsoft.Practices.Prism.Events
{
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return this.InternalSubscribe(action);
        }

        /// <summary>
        /// Calls every subscriber synchronously, on the publishing thread, in subscription order.
        /// </summary>
        public virtual void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in this.GetSubscribedActions())
            {
                action(payload);
            }
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            this.InternalUnsubscribe(subscriber);
        }
    }
}
