/*
 * Search criteria for offsite-received packs. They include a quick-find string, text matches on
 * description and codes, and a last-scanned date range. There are also lists of item types,
 * specialities, priorities and processing sites, and optional ids for store location, transfer
 * point, cost-centre levels, budget holder and owner site. Statuses to include or exclude and a
 * grid sort order complete it, and paging is always required.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class OffsiteReceivedFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired =>true;

        public string QuickFind { get; set; }
        public bool NvalneNixableOnly { get; set; }
        public string Description { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        /// <summary>
        /// Both ends are nullable, so the range can be open at either side or left out entirely.
        /// </summary>
        public DateTime? LastScannedDateFrom { get; set; }
        public DateTime? LastScannedDateTo { get; set; }
        public List<Guid> PackItemTypeIds { get; set; }
        public List<Guid> SpecialityIds { get; set; } 
        public List<PackPriorityEnum> PriorityList { get; set; }
        public Guid? StoreLocationId { get; set; }
        public DisplayOrderEnum GridDisplaySortOrder { get; set; }
        public Guid? TransferPointId { get; set; }
        public Guid? CostCentreId { get; set; }
        public Guid? Level1Id { get; set; }
        public Guid? Level2Id { get; set; }
        public Guid? BudgetHolderId { get; set; }
        public TrackedEntityStatusEnum[] PackStatus { get; set; }
        public List<TrackedEntityStatusEnum> StatusesToExclude { get; set; } 
        public List<Guid> ProcessingSiteIds { get; set; }

        public Guid? OwnerSiteId { get; set; }
    }
}
