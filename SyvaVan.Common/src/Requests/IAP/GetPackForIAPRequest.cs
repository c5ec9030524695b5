/*
 * Declares the request messages for the IAP stage: scanning packs, soft packs, linen and
 * multi-labels, set checking, batches, supplementary processing, pack timers, production
 * statistics and alternative packing. A scan arrives either as a ScanRequestDTO or as a bare
 * ScannedCode string, depending on the request. Several pairs share one filter DTO and differ only
 * by class type: item lookup and item history, and pending and pending view. Alternative packing
 * is split into a start request, which carries a pack id and method, and a finish request, which
 * saves an IAPAlternativePackingDTO.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Requests.IAP
{
   public sealed class GetPackForIAPRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
        /// <summary>
        /// Both flags are false unless set, so a caller that omits them asks for the plain lookup.
        /// </summary>
        public bool IsAlternativeScopePacking { get; set; }
        public bool IncludeItemActionLabels { get; set; }
    }
    public sealed class GetPackForWorkOrderRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }
    public sealed class GetSoftPackStockForIAPRequest: CustomRequest
    {
        /// <summary>
        /// Takes a raw string rather than a ScanRequestDTO, unlike the scan-based requests around
        /// it.
        /// </summary>
        public string ScannedCode { get; set; }
    }
    public sealed class GetSoftPackForIAPRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
        /// <summary>
        /// Guid.Empty if not assigned; it travels together with the ScanRequest.
        /// </summary>
        public Guid InstrumentSoftPackItemTypeId { get; set; }
    }

    public sealed class GetPackForIAPMultiLabelRequest : CustomRequest
    {
        public string ScannedCode { get; set; }
        /// <summary>
        /// False unless set; it is sent with ScannedCode as a flag on how that code was entered.
        /// </summary>
        public bool IsLookupCode { get; set; }
    }

    public sealed class SaveIAPIssueRequest : SaveEntityRequest<IAPPackDTO>
    {
        /// <summary>
        /// Same flag name as on GetPackForIAPRequest, so a scan and its later save can ask for the
        /// same label content.
        /// </summary>
        public bool IncludeItemActionLabels { get; set; }
    }

    public sealed class RejectItemsRequest : CustomRequest
    {
        /// <summary>
        /// One Reason string applies to every id in PackIds; a null list and an empty list are both
        /// possible values.
        /// </summary>
        public IList<Guid> PackIds { get; set; }
        public string Reason { get; set; }
    }

    public sealed class SaveSetCheckedForItemsRequest : SaveEntityListRequest<PackItemDTO>
    {
    }

    public sealed class IAPSetCheckingRequest : SaveEntityRequest<PackFullDTO>
    {
    }

    public sealed class SaveTouchScreenSetCheckRequest : SaveEntityRequest<PackFullDTO>
    {
    }

    /// <summary>
    /// Shares PackItemFilterDTO with SearchPackItemHistoryLookUpRequest below; only the type
    /// selects between them.
    /// </summary>
    public sealed class SearchPackItemLookUpRequest : SearchEntityRequest<PackItemFilterDTO>
    {

    }

    public sealed class SearchPackItemHistoryLookUpRequest : SearchEntityRequest<PackItemFilterDTO>
    {

    }
    
    public sealed class SaveBatchForItemRequest : SaveEntityListRequest<LotItemBatchDTO>
    {
    }

    public sealed class SearchPackPendingRequest : SearchEntityRequest<PackPendingFilterDTO>
    { }

    /// <summary>
    /// Same filter type as SearchPackPendingRequest; the two are told apart only by class.
    /// </summary>
    public sealed class SearchPackPendingViewRequest : SearchEntityRequest<PackPendingFilterDTO>
    { }

    public sealed class SaveIAPMultipleLabelRequest : SaveEntityRequest<MultiLabelDTO>
    {
    }

    public sealed class SearchProcessSupplementaryRequest : SearchEntityRequest<NvalneNixablePackFilterDTO>
    { }    

    public sealed class SaveProcessedSupplementaryRequest : SaveEntityListRequest<ProcessSuppDTO>
    { }

    public sealed class RemoveProcessedSupplementaryRequest : RemoveEntityListRequest
    { }

    public sealed class SaveBatchIssueHistoryRequest : SaveEntityRequest<BatchIssueHistoryDTO>
    {
    }

    public sealed class GetBatchIssueHistoryRequest : GetEntityRequest
    {
        
    }

    public sealed class DeleteBatchIssueHistoryRequest : RemoveEntityRequest
    {

    }
    public sealed class IAPPackTimerRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }

    public sealed class SaveIAPPackTimerRequest : SaveEntityRequest<IAPPackTimerDTO>
    { }
    
    public sealed class GetProductionStatisticsRequest : CustomRequest
    { 
        /// <summary>
        /// Both default to DateTime.MinValue if unset, and the class places no constraint on their
        /// order.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public sealed class GetSoftPackRequest : GetEntityRequest
    { }

    public sealed class SaveSoftPackItemBatchResquest : SaveEntityRequest<SoftPackItemBatchDTO>
    { }
    public sealed class SaveSoftPackResquest : SaveEntityRequest<SoftPackFullDTO>
    { }

    public sealed class SaveLinenResquest : SaveEntityRequest<LinenDTO>
    { }

    public sealed class SaveLinenAlertHistoryResquest : SaveEntityRequest<LinenAlertHistoryDTO>
    { }

    public sealed class ScanLinenRequest : CustomRequest
    {
        public string ScannedCode{ get; set; }
    }

    public sealed class SearchSoftPackStockRequest : SearchEntityRequest<StockFilterDTO>
    { }

    /// <summary>
    /// First half of alternative packing: it names the pack and method, and
    /// SaveIAPAlternativePackingFinishRequest completes it.
    /// </summary>
    public sealed class SaveIAPAlternativePackingStartRequest : CustomRequest
    {
        public Guid PackId { get; set; }
        /// <summary>
        /// Left unset, this holds the enum's zero value.
        /// </summary>
        public Enums.AlternativePackingMethodEnum PackingMethod { get; set; }
    }

    public sealed class GetIAPAlternativePackingRequest : GetEntityRequest
    { }

    public sealed class SaveIAPAlternativePackingFinishRequest : SaveEntityRequest<IAPAlternativePackingDTO>
    {
        /// <summary>
        /// False unless set; it travels with the saved IAPAlternativePackingDTO.
        /// </summary>
        public bool GetLabelData { get; set; }
    }
}
