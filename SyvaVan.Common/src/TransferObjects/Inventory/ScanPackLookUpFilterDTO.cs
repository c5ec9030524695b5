/*
 * Filter criteria for looking up packs from a scan. It covers accepted statuses, lock and
 * trackable flags, site scope, scope-only mode, search text and a list of pack ids already added.
 * Paging is always required.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackLookUpFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired => true;
        public TrackedEntityStatusEnum[] PackStatus { get; set; }
        public bool IsLocked { get; set; }
        public bool? IsTrackable { get; set; }
        public bool? ExcludeNvalneNixable { get; set; }
        public bool? SearchAllSites { get; set; }
        public bool IsScopeOnly { get; set; }
        public List<Guid> AddedPackIds { get; set; }
        public string SearchText { get; set; }
    }
}
