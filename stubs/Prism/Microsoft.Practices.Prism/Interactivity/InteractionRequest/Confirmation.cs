// Replacement for Prism 4.1's Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation:
// a notification the view answers by setting Confirmed.
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class Confirmation : Notification
    {
        public bool Confirmed { get; set; }
    }
}
