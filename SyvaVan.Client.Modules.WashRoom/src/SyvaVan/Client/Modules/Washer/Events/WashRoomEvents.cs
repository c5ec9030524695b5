/*
 * Defines Prism events, each carrying one result DTO from a wash room screen to whatever
 * subscribes through the event aggregator. The views in this document publish the three
 * confirm-pack events with the stored DTO on Receive All and with null on cancel, so subscribers
 * must handle a null payload.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Washer.Events
{
    public class ArrivalConfirmPacksEvent : CompositePresentationEvent<WashAreaArrivalBulkPackAddResultDTO>
    {
    }
        public class WasherLoadConfirmPacksEvent : CompositePresentationEvent<ScanPackWasherListDTO>
    {
    }
    public class ReturnConfirmPacksEvent : CompositePresentationEvent<ReturnPackResultListDTO>
    {
    }

    public class WasherLoadTrolleyEvent : CompositePresentationEvent<ScanPackWasherLoadTrolleyListDTO>
    {
    }

    public class WasherReceiveTrolleyEvent : CompositePresentationEvent<ScanPackWasherReturnTrolleyListDTO>
    {
    }
}
