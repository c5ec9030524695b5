/*
 * Prism event type for passing a WasherCartLoadDTO to subscribers through the event aggregator.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.Events
{
    public sealed class WasherCartLoadUpdatedEvent : CompositePresentationEvent<WasherCartLoadDTO>
    {
    }
}
