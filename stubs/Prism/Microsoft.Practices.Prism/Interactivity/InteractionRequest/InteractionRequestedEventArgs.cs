// Replacement for Prism 4.1's Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequestedEventArgs.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(Notification context, Action callback)
        {
            this.Context = context;
            this.Callback = callback;
        }

        /// <summary>
        /// The notification to show; the view may change it (e.g. Confirmed) before calling back.
        /// </summary>
        public Notification Context { get; private set; }

        /// <summary>
        /// To be invoked by the view when the interaction is over.
        /// </summary>
        public Action Callback { get; private set; }
    }
}
