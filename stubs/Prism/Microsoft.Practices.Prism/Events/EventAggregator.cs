// Replacement for Prism 4.1's Microsoft.Practices.Prism.Events.EventAggregator: one instance of each
// event type, shared by everyone who asks the same aggregator for it.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (this.events)
            {
                EventBase existing;
                if (!this.events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    this.events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }
}
