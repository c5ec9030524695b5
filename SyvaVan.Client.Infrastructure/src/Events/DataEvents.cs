using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Infrastructure.Events
{
    // Events that carry records between the views of the modules. Each payload is the type its
    // publishers send and its subscribers' handlers take.

    /// <summary>
    /// Published with a record that has been updated, after its save.
    /// </summary>
    public sealed class UpdateEvent<TPayload> : CompositePresentationEvent<TPayload>
    {
    }

    /// <summary>
    /// Published with the id of a pack that has been scanned and processed, or Guid.Empty.
    /// </summary>
    public sealed class PackScannedEvent : CompositePresentationEvent<Guid>
    {
    }

    /// <summary>
    /// Published with the ids of packs whose details changed.
    /// </summary>
    public sealed class PackChangedEvent : CompositePresentationEvent<IEnumerable<Guid>>
    {
    }

    public sealed class PackCreatedEvent : CompositePresentationEvent<PackFullDTO>
    {
    }

    public sealed class PackSavedEvent : CompositePresentationEvent<PackFullDTO>
    {
    }

    /// <summary>
    /// Published with the ids of the packs created by a duplication.
    /// </summary>
    public sealed class PackDuplicateEvent : CompositePresentationEvent<List<Guid>>
    {
    }

    /// <summary>
    /// Published with the ids of the packs added by a CSV import.
    /// </summary>
    public sealed class PackImportEvent : CompositePresentationEvent<List<Guid>>
    {
    }

    public sealed class DuplicatePackReferenceListChangedEvent : CompositePresentationEvent<PackDuplicateOptionsDTO>
    {
    }

    public sealed class PackItemChangedEvent : CompositePresentationEvent<PackItemDTO>
    {
    }

    public sealed class PackItemHeaderSelectionEvent : CompositePresentationEvent<PackItemHeaderHeaderDTO>
    {
    }

    /// <summary>
    /// Published with the pack chosen in the decontamination pack search, or null.
    /// </summary>
    public sealed class PackDeconSearchEvent : CompositePresentationEvent<Guid?>
    {
    }

    /// <summary>
    /// Published with the packs chosen in the priority pack search (an empty list for none).
    /// </summary>
    public sealed class PackPrioritySearchEvent : CompositePresentationEvent<List<Guid>>
    {
    }

    public sealed class PackConsultantPreferenceSearchEvent : CompositePresentationEvent<IList<ConsultantPreferencePackDTO>>
    {
    }

    public sealed class PackProcedureExtraSearchEvent : CompositePresentationEvent<IList<ProcedureExtraPackDTO>>
    {
    }

    public sealed class ConsultantPreferenceCreatedEvent : CompositePresentationEvent<ConsultantPreferenceFullDTO>
    {
    }

    public sealed class ArchiveFilterEvent : CompositePresentationEvent<PackFilterDTO>
    {
    }

    public sealed class PostSignOffManagementFilterEvent : CompositePresentationEvent<PatientRecordFilterDTO>
    {
    }

    public sealed class PostSignOffTransferItemFilterEvent : CompositePresentationEvent<PatientRecordFilterDTO>
    {
    }

    public sealed class SetCheckingProcessingEvent : CompositePresentationEvent<PackFullDTO>
    {
    }

    public sealed class TouchScreenSetCheckingProcessingEvent : CompositePresentationEvent<PackFullDTO>
    {
    }

    public sealed class DispatchIssueAddFromPackValidationEvent : CompositePresentationEvent<ScanPackDespatchIssueDTO>
    {
    }

    public sealed class ReturnToSSDAddFromTrolleyValidationEvent : CompositePresentationEvent<ScanPackResultDTO>
    {
    }

    public sealed class TrolleyScannedEvent : CompositePresentationEvent<ScanPackLookUpResultDTO>
    {
    }

    public sealed class QuickScanValueEvent : CompositePresentationEvent<QuickScanDTO>
    {
    }

    public sealed class StockSelectedEvent : CompositePresentationEvent<StockHeaderDTO>
    {
    }

    public sealed class StockSavedEvent : CompositePresentationEvent<StockFullDTO>
    {
    }

    /// <summary>
    /// Published with the ids of the stock items added by a CSV import.
    /// </summary>
    public sealed class StockImportEvent : CompositePresentationEvent<List<Guid>>
    {
    }

    /// <summary>
    /// Published with true when stock has been received.
    /// </summary>
    public sealed class ReceiveStockEvent : CompositePresentationEvent<bool>
    {
    }

    public sealed class StockSettingChangeEvent : CompositePresentationEvent<bool>
    {
    }

    public sealed class SubComponentAddedEvent : CompositePresentationEvent<StockFullDTO>
    {
    }

    public sealed class SubComponentChangedEvent : CompositePresentationEvent<StockFullDTO>
    {
    }

    public sealed class LoanKitOrderAddedEvent : CompositePresentationEvent<bool>
    {
    }

    public sealed class UpdateLinenEvent : CompositePresentationEvent<LinenDTO>
    {
    }

    public sealed class BatchInfoUpdateEvent : CompositePresentationEvent<SoftPackItemBatchDTO>
    {
    }

    public sealed class WasherChangedEvent : CompositePresentationEvent<WasherFullDTO>
    {
    }

    public sealed class AutoclaveChangedEvent : CompositePresentationEvent<AutoclaveFullDTO>
    {
    }

    public sealed class ContactEmailChangedEvent : CompositePresentationEvent<ContactEmailDTO>
    {
    }

    public sealed class ContactEmailEditEvent : CompositePresentationEvent<ContactEmailDTO>
    {
    }

    /// <summary>
    /// Published with the resized image, or null when the resize was cancelled.
    /// </summary>
    public sealed class ImageResizedEvent : CompositePresentationEvent<byte[]>
    {
    }

    /// <summary>
    /// Published with the name of the component view that was refreshed.
    /// </summary>
    public sealed class RefreshedComponentEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// Asks a report filter to reload the lookup data of the named filter type.
    /// </summary>
    public sealed class ReportFilterDataEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// Published with the id of a removed saved report filter, or Guid.Empty.
    /// </summary>
    public sealed class ReportFilterRemovedEvent : CompositePresentationEvent<Guid>
    {
    }

    // Printing completion events: published by the printing module when a job has been handed
    // over, with the data printed (or null when nothing was printed).

    public sealed class PrintingCompletedEvent : CompositePresentationEvent<bool>
    {
    }

    public sealed class PrintingToScreenCompletedEvent : CompositePresentationEvent<bool>
    {
    }

    public sealed class PrintingLabelCompletedEvent : CompositePresentationEvent<MainLabelDataSourceDTO>
    {
    }

    public sealed class PrintingChecklistCompletedEvent : CompositePresentationEvent<MainLabelDataSourceDTO>
    {
    }

    public sealed class PrintingMultiLabelCompletedEvent : CompositePresentationEvent<MainLabelDataSourceDTO>
    {
    }

    public sealed class PrintingMultiChecklistCompletedEvent : CompositePresentationEvent<MainLabelDataSourceDTO>
    {
    }

    public sealed class PrintingLocationDocumentCompletedEvent : CompositePresentationEvent<LocatePackResultDTO>
    {
    }

    public sealed class MediaPrintingCompletedEvent : CompositePresentationEvent<MediaFileDTO>
    {
    }

    public sealed class PrintProcessSupplementariesEvent : CompositePresentationEvent<ProcessSupplementariesPrintDTO>
    {
    }
}
