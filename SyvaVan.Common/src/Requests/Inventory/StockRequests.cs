/*
 * Declares the request messages for stock: list saves, sub-component batch numbers, get, link
 * counts, sub-components by parent, site usage checks, remove and recover, bulk update,
 * consolidation, scan lookup, description replacement and quantity bulk update. Bulk update and
 * consolidation each come as a pair: a SaveEntityRequest and a OneWayCustomRequest that wraps the
 * same DTO in RequestDTO. Several requests carry CurrentSiteId beside their main payload.
 */
using System;
using Agatha.Common;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Inventory
{
    public sealed class SaveStockListRequest : SaveEntityListRequest<StockFullDTO>
    {
    }

    public sealed class SaveSubComponentBatchNumberRequest : SaveEntityListRequest<StockSubComponentHeaderDTO>
    {
    }

    public sealed class GetStockRequest : GetEntityRequest
    {
    }

    public sealed class GetStockLinksCountRequest : GetEntityRequest
    {
    }

    public sealed class GetSubComponentsRequest : GetEntityListRequest
    {
        /// <summary>
        /// Guid.Empty if not assigned, since Guid is a non-nullable value type.
        /// </summary>
        public Guid ParentId { get; set; }
    }

    public sealed class CheckStockIsOnlyUsedAtCurrentSiteRequest : CustomRequest
    {
        public Guid CurrentSiteId { get; set; }
        /// <summary>
        /// Pairs a single site with many stock ids; StockIds is null unless set.
        /// </summary>
        public IList<Guid> StockIds { get; set; }
    }
    
    public sealed class RemoveStockRequest : RemoveEntityRequest
    {
    }

    public sealed class RemoveStockListRequest : RemoveEntityListRequest
    {
    }

    public sealed class RecoverStockRequest : RecoverEntityRequest
    {
    }

    public sealed class StockBulkUpdateRequest : SaveEntityRequest<StockBulkUpdateDTO>
    {
        /// <summary>
        /// The same site id also appears on the background variant below, so both forms carry it.
        /// </summary>
        public Guid CurrentSiteId { get; set; }
    }

    public sealed class StockBulkUpdateBackgroundRequest : OneWayCustomRequest
    {
        public Guid CurrentSiteId { get; set; }
        public StockBulkUpdateDTO RequestDTO { get; set; }
    }

    public sealed class ReplaceStockBulkUpdateRequest : SaveEntityRequest<ReplaceStockBulkUpdateDTO>
    {
    }

    public sealed class StockConsolidateRequest : SaveEntityRequest<StockConsolidateDTO>
    {
    }

    public sealed class StockConsolidateBackgroundRequest : OneWayCustomRequest
    {
        /// <summary>
        /// Unlike StockBulkUpdateBackgroundRequest, this carries no CurrentSiteId, only the DTO.
        /// </summary>
        public StockConsolidateDTO RequestDTO { get; set; }
    }

    public sealed class GetStockByScanValueRequest : CustomRequest
    {
        public string ScannedCode { get; set; }
    }

    public sealed class ReplaceStockDescriptionRequest : CustomRequest
    {
        public string OldDescription { get; set; }
        public string NewDescription { get; set; }
        public IList<StockHeaderDTO> SelectedStocks { get; set; }
        /// <summary>
        /// Unlike ReplacePackDescriptionRequest, the stock version also names the current site.
        /// </summary>
        public Guid CurrentSiteId { get; set; }
    }

    public sealed class StockQuantityBulkUpdateRequest : SaveEntityRequest<StockQuantityBulkUpdateDTO>
    {
    }
}
