/*
 * Declares three Prism aggregator events. Each one carries a single scan-pack transfer list DTO as
 * its payload, so publishers and subscribers share a typed channel.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Transfer.Events
{
    public class DeliveryNoteTransferSelectionEvent : CompositePresentationEvent<ScanPackTransferTransferListDTO>
    {
    }

    public class TransferReceiveTrolleyEvent : CompositePresentationEvent<ScanPackTransferReceiveTrolleyListDTO>
    {
    }

    public class DeliveryNoteSelectionEvent : CompositePresentationEvent<ScanPackTransferReceiveListDTO>
    {
    }
}
