/*
 * Filter criteria for querying pack items, built on the shared filter base. It holds optional ids
 * for pack detail, stock, owner site and header, an optional line type, and flags for inactive
 * items, previous pack versions, GIAI requirements and site scope.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackItemFilterDTO : FilterTransferObject
    {
        public Guid? PackDetailId { get; set; }
        public Guid? StockId { get; set; }
        public bool ItemsRequireGIAI { get; set; }
        public Guid? OwnerSiteId { get; set; }
        public bool IncludeInActive { get; set; }
        public bool? ExcludeNvalneNixable { get; set; }
        public bool? ExcludeOldStock { get; set; }
        public bool? SearchAllSites { get; set; }
        public bool IncludePreviousPackVersions { get; set; }
        public Guid? HeaderId { get; set; }
        public PackItemLineTypeEnum? LineType { get; set; }
    }
}
