using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Infrastructure.Events
{
    /// <summary>
    /// Published with an empty string when a server request or print job starts; the shell turns
    /// it into IAuthorizationService.OnBusyProcessBegin.
    /// </summary>
    public sealed class BusyProcessBeginEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// Published with an empty string when the work begun by BusyProcessBeginEvent ends.
    /// </summary>
    public sealed class BusyProcessEndEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// Published by the authorization service when IsBusy changes; the payload is not used.
    /// </summary>
    public sealed class BusyChangedEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Published with the new message when the busy message is set.
    /// </summary>
    public sealed class BusyMessageUpdateEvent : CompositePresentationEvent<string>
    {
    }
}
