// Replacement for Prism 4.1's Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<T>:
// lets a view model ask its view for an interaction (a popup) and hear when it is over.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class InteractionRequest<T> : IInteractionRequest
        where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            this.Raise(context, c => { });
        }

        /// <summary>
        /// Raises Raised with the context; the callback runs, with the same context object, when
        /// the handler invokes the args' Callback. Without a handler the callback never runs.
        /// </summary>
        public void Raise(T context, Action<T> callback)
        {
            var handler = this.Raised;
            if (handler != null)
            {
                handler(this, new InteractionRequestedEventArgs(context, () => callback(context)));
            }
        }
    }
}
