// Replacement for Prism 4.1's Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification:
// what an interaction request hands to the view that shows it.
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class Notification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }
}
