/*
 * Prism aggregator event that delivers a WasherCartLoadDTO payload to subscribers of this event
 * type.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.Events
{
    public sealed class WasherCartSelectedEvent : CompositePresentationEvent<WasherCartLoadDTO>
    {
    }
}
