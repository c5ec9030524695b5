/*
 * Prism aggregator event carrying a WasherLoadDTO, told apart from the cart events by its payload
 * type.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.Events
{
    public sealed class WasherLoadUpdatedEvent : CompositePresentationEvent<WasherLoadDTO>
    {

    }
}
