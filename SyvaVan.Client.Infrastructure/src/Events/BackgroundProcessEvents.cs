using System;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Infrastructure.Events
{
    /// <summary>
    /// Published with the id of a background process once the server has recorded it, so the
    /// view that asked can send its work under that id.
    /// </summary>
    public sealed class BackgroundProcessStartedEvent : CompositePresentationEvent<Guid>
    {
    }

    /// <summary>
    /// Published with the id of a background process once it has processed its whole quantity.
    /// </summary>
    public sealed class BackgroundProcessCompletedEvent : CompositePresentationEvent<Guid>
    {
    }
}
