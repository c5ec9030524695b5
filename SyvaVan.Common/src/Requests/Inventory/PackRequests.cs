/*
 * Declares the request messages for packs: returns and wash area arrival by scan or by invoice
 * reference, get, search, save and remove, repair service send and return, locating, duplication,
 * bulk update, locking, versions, inspection, CSV import, description replacement,
 * decontamination, extra processes and external decontamination. Most are sealed and extend an
 * entity request base. Those with their own inputs derive from CustomRequest. One bulk update
 * variant extends OneWayCustomRequest and wraps the same DTO as its SaveEntityRequest counterpart.
 * Several requests share a filter DTO and differ only in class type, and all list properties are
 * null unless a caller assigns them.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    public sealed class GetPackForReturnRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }

    /// <summary>
    /// Not sealed, unlike most requests here; it looks packs up by a reference string instead of a
    /// scan.
    /// </summary>
    public class GetPacksForReturnByInvoiceRequest : CustomRequest
    {
        public string ReferenceCode { get; set; }
    }

    /// <summary>
    /// Carries no fields; anything the receiver needs comes from the CustomRequest base.
    /// </summary>
    public sealed class GetExistingPacksForReturnsRequest : CustomRequest
    {

    }

    public sealed class GetPackForWashAreaArrivalRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }

    public class GetPacksForWashAreaArrivalByInvoiceRequest : CustomRequest
    {
        public string ReferenceCode { get; set; }
    }

    public class ReturnOffsiteTrolleyFromWashAreaRequest : CustomRequest
    {
        public Guid TrolleyId { get; set; }
    }

    public sealed class GetPackRequest : GetEntityRequest
    {
    }

    public sealed class GetPackCoreDetailRequest : GetEntityRequest
    {
    }

    public sealed class GetPackCoreDetailListRequest : CustomRequest
    {
        /// <summary>
        /// Null unless assigned; an empty list is also a possible value.
        /// </summary>
        public List<Guid> PackIds { get; set; }
    }
    
    public sealed class GetPackForRepairServiceSendRequest : GetEntityRequest
    {
    }

    public sealed class GetPackForRepairServiceReturnRequest : GetEntityRequest
    {
    }

    public sealed class GetPackHeaderWithContentsRequest : GetEntityRequest
    {
    }

    public sealed class SearchPackRequest : SearchEntityRequest<PackFilterDTO>
    {
        /// <summary>
        /// False unless set; it adds loan kit references to the search result when true.
        /// </summary>
        public bool IncludeLoanKitReferenceInResponse { get; set; }
    }

    /// <summary>
    /// Uses the same PackFilterDTO as SearchPackRequest, but without the loan kit flag.
    /// </summary>
    public sealed class SearchInventoryGridViewRequest : SearchEntityRequest<PackFilterDTO>
    {
    }

    public sealed class SavePackRequest : SaveEntityRequest<PackFullDTO>
    {
    }

    public sealed class SavePackListRequest : SaveEntityListRequest<PackFullDTO>
    {
    }

    /// <summary>
    /// Applies one pack item header to many packs at once. HeaderPosition and SetAsBold control how
    /// the header is placed and styled, and VersionChangeInfo goes with the change.
    /// </summary>
    public sealed class SaveAddPackHeaderToPacksRequest : CustomRequest
    {
        public Guid PackItemHeaderId { get; set; }

        public PackHeaderPositionEnum HeaderPosition { get; set; }

        public bool SetAsBold { get; set; }
       
        public List<Guid> PackIds { get; set; }

        public PackVersionChangeDTO VersionChangeInfo { get; set; }
    }


    public sealed class RepairServiceSendRequest : SaveEntityRequest<PackSendToRepairServiceDTO>
    {
    }

    public sealed class RepairServiceReturnRequest : SaveEntityRequest<PackReturnFromRepairServiceDTO>
    {
    }

    public sealed class RemovePackRequest : RemoveEntityRequest
    {
        /// <summary>
        /// One free-text reason per request; RemovePackListRequest below applies its single reason
        /// to every pack in the list.
        /// </summary>
        public string DeactivationReason { get; set; }
    }

    public sealed class RemovePackListRequest : RemoveEntityListRequest
    {
        public string DeactivationReason { get; set; }
    }

    /// <summary>
    /// Despite the singular name, this extends RecoverEntityListRequest, so it recovers a list.
    /// NewTransferPointId may be null when no new transfer point is given.
    /// </summary>
    public sealed class RecoverPackRequest : RecoverEntityListRequest
    {
        public string RecoverReason { get; set; }
        public bool IsLoanKitPack { get; set; }
        public Guid? NewTransferPointId { get; set; }
    }
    
    public sealed class GetLocatePackItemRequest : GetEntityByGIAIRequest
    {
        /// <summary>
        /// Nullable, so a lookup can be sent with no module at all.
        /// </summary>
        public ModuleEnum? ActiveModule { get; set; }
    }

    public sealed class LocatePackRequest : SearchEntityRequest<LocatePackFilterDTO>
    {
    }

    public sealed class GetPackForDuplicateRequest : GetEntityRequest
    {
    }

    public sealed class GetArchivedOrActivePackForDuplicateRequest : GetEntityRequest
    {
    }

    public sealed class DuplicatePackRequest : SaveEntityRequest<PackDuplicateOptionsDTO>
    {
    }

    public sealed class ScanPackLookUpRequest : SearchEntityRequest<ScanPackLookUpFilterDTO>
    {
    }

    public sealed class ScanPackLookUpViewRequest : SearchEntityRequest<ScanPackLookUpFilterDTO>
    {
    }
    
    public sealed class InventoryBulkUpdateRequest : SaveEntityRequest<InventoryBulkUpdateDTO>
    {
    }

    /// <summary>
    /// Carries the same InventoryBulkUpdateDTO as InventoryBulkUpdateRequest, but through the
    /// OneWayCustomRequest base.
    /// </summary>
    public sealed class InventoryBulkUpdateBackgroundRequest : OneWayCustomRequest
    {
        public InventoryBulkUpdateDTO RequestDTO { get; set; }
    }

    public sealed class InventoryBulkUpdateValidateRequest : CustomRequest
    {
        public InventoryBulkUpdateValidateDTO CheckPacks { get; set; }
    }

    public sealed class LockOrUnlockPackRequest : SaveEntityListRequest<LockPackDTO>
    {
    }

    public sealed class SavePackMissingRequest : SaveEntityRequest<PackFullDTO>
    {
    }

    public sealed class SearchPackVersionsRequest : SearchEntityRequest<PackVersionFilterDTO>
    {
    }

    public sealed class GetPackVersionRequest : GetEntityRequest
    {
    }

    public sealed class PackForItemActionRequest : GetEntityRequest
    {
    }

    public sealed class GetRequiredFieldCountRequest : CustomRequest
    {
        public RequiredFieldCountDTO RequiredFields { get; set; }
    }
    
    public sealed class SaveInspectedPackHistoryRequest : CustomRequest
    {
        public IList<PackInspectionDTO> Packs { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reaches the receiver as the enum's zero value.
        /// </summary>
        public ModuleEnum ProcessingModule { get; set; }
    }

    public sealed class GetPackForWashAreaInspectionRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }

    public sealed class GetPackForIAPInspectionRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }

    public sealed class GetPackForIAPRejectRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }
    
    public sealed class SaveImportCSVPacksRequest : CustomRequest
    {
        public ImportCSVPackDTO ImportPack { get; set; }
    }

    public sealed class AdHocSetCheckingRequest : SaveEntityRequest<PackFullDTO>
    {
    }

    public sealed class GetPackByDescriptionRequest : CustomRequest
    {
        public string Description { get; set; }
    }

    public sealed class ReplacePackDescriptionRequest : CustomRequest
    {
        public string OldDescription { get; set; }
        public string NewDescription { get; set; }
        public IList<PackReplaceDescriptionDTO> SelectedPacks { get; set; }
    }

    /// <summary>
    /// A pack can be named by PackId, by PackReference or by the PackIds list; the class enforces
    /// no choice among them, so any combination can be set.
    /// </summary>
    public sealed class ValidatePackForDecontaminationRequest : CustomRequest
    {
        public Guid? PackId { get; set; }
        public string PackReference { get; set; }
        public List<Guid> PackIds { get; set; }
        public ModuleEnum RequestingModule { get; set; }
    }

    public sealed class GetPackForDecontaminationRequest : GetEntityRequest
    {
    }

    public sealed class SaveDecontaminationRequest : SaveEntityRequest<DecontaminationDTO>
    {
    }

    public sealed class GetPrintDecontaminationRequest : GetEntityRequest
    {
    }

    public sealed class SearchDecontaminationRequest : SearchEntityRequest<DecontaminationFilterDTO>
    {
    }

    public sealed class GetDecontaminationRequest : GetEntityRequest
    {
    }

    public sealed class SaveDecontaminationMultiAddRequest : CustomRequest
    {
        public DecontaminationMultiAddDTO Entity { get; set; }
    }

    /// <summary>
    /// The filter comes from the Transfer namespace, which is not imported, hence the qualified
    /// name.
    /// </summary>
    public sealed class SearchTransferSSDPackRequest : SearchEntityRequest<TransferObjects.Transfer.OffsiteReceivedFilterDTO>
    {
    }

    public sealed class GetPackWashMethodRequest : GetEntityRequest
    {
    }

    /// <summary>
    /// The filter is likewise qualified from the Despatch namespace.
    /// </summary>
    public sealed class RequiredPackSearchRequest : SearchEntityRequest<TransferObjects.Despatch.RequiredPackFilterDTO>
    {
    }

    public sealed class SavePackGIAICleanupRequest : CustomRequest
    {
        public Guid PackId { get; set; }
    }

    public sealed class GetPackForExtraProcessRequest : GetEntityRequest
    {

    }

    public sealed class SavePackExtraProcessRequest : SaveEntityRequest<PackExtraProcessDTO>
    {
        /// <summary>
        /// Module is nullable and goes with a free-text ModuleDescription.
        /// </summary>
        public ModuleEnum? Module { get; set; }
        public string ModuleDescription { get; set; }
    }

    public sealed class GetPackForExternalDeconRequest : GetEntityRequest
    {
        /// <summary>
        /// False unless set; it travels with the fields of the GetEntityRequest base.
        /// </summary>
        public bool IsReturnFromExternalDecon { get; set; }
    }

    public sealed class SavePackForExternalDeconRequest : SaveEntityRequest<PackExternalDeconDTO>
    { }

    public sealed class SavePackChecklistExtractRequest : CustomRequest
    {
        public Guid PackId { get; set; }
    }
    public sealed class CheckPackInConsultantPreferenceRequest : CustomRequest
    {
        /// <summary>
        /// Null unless assigned; it lists every pack to be checked in one call.
        /// </summary>
        public List<Guid> PackIds { get; set; }
    }

    public sealed class SearchPacksInAreaGridViewRequest : SearchEntityRequest<PacksInAreaGridFilterDTO>
    {
    }
}
