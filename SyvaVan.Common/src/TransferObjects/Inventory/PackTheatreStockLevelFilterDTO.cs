/*
 * Holds the criteria for the stock levels of packs in one theatre item group, with statuses to
 * include or exclude and pack ids to leave out.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackTheatreStockLevelFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// A plain Guid rather than a nullable one, so it always has a value.
        /// </summary>
        public Guid TheatreItemGroupId { get; set; }
        public List<TrackedEntityStatusEnum> StatusesToInclude { get; set; }
        public List<TrackedEntityStatusEnum> StatusesToExclude { get; set; }
        public List<Guid> ExcludePackIds { get; set; }
    }
}
