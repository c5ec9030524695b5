// Replacement for Prism 4.1's Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequestTrigger:
// the event trigger a view sets on its view model's interaction request.
using System.Windows.Interactivity;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// Fires its actions, with the request's InteractionRequestedEventArgs, whenever the
    /// IInteractionRequest bound to SourceObject is raised.
    /// </summary>
    public class InteractionRequestTrigger : EventTrigger
    {
        protected override string GetEventName()
        {
            return "Raised";
        }
    }
}
