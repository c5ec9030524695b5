// Replacement for Prism 4.1's Microsoft.Practices.Prism.Events.EventBase: the subscription list of
// an event held by the event aggregator.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<KeyValuePair<SubscriptionToken, Delegate>> subscriptions = new List<KeyValuePair<SubscriptionToken, Delegate>>();

        /// <summary>
        /// Removes the subscription the token was returned for; an unknown token is ignored.
        /// </summary>
        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (this.subscriptions)
            {
                this.subscriptions.RemoveAll(s => s.Key == token);
            }
        }

        /// <summary>
        /// Keeps a strong reference to the delegate until it is unsubscribed.
        /// </summary>
        protected SubscriptionToken InternalSubscribe(Delegate action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var token = new SubscriptionToken();
            lock (this.subscriptions)
            {
                this.subscriptions.Add(new KeyValuePair<SubscriptionToken, Delegate>(token, action));
            }

            return token;
        }

        /// <summary>
        /// Removes the first subscription whose delegate equals the given one (same target and
        /// method, as a method group gives); a lambda never equals a new one.
        /// </summary>
        protected void InternalUnsubscribe(Delegate action)
        {
            lock (this.subscriptions)
            {
                var index = this.subscriptions.FindIndex(s => s.Value.Equals(action));
                if (index >= 0)
                {
                    this.subscriptions.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// A copy of the subscribed delegates in subscription order, so handlers may subscribe or
        /// unsubscribe while a publish runs over it.
        /// </summary>
        protected Delegate[] GetSubscribedActions()
        {
            lock (this.subscriptions)
            {
                return this.subscriptions.Select(s => s.Value).ToArray();
            }
        }
    }
}
