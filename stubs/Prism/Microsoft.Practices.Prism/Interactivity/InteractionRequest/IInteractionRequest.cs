// Replacement for Prism 4.1's Microsoft.Practices.Prism.Interactivity.InteractionRequest.IInteractionRequest.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// The side of an interaction request a view listens to.
    /// </summary>
    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }
}
