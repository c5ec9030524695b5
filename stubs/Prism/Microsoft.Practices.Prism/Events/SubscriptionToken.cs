// Replacement for Prism 4.1's Microsoft.Practices.Prism.Events.SubscriptionToken: identifies one
// subscription so it can be unsubscribed.
namespace Microsoft.Practices.Prism.Events
{
    public class SubscriptionToken
    {
    }
}
