/*
 * Holds the criteria for a pack search. These cover quick-find text and flags that change how it
 * matches, site and transfer point scope, inactive packs and a list of pack ids to leave out.
 * Paging is forced on through the IsPagingRequired override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class LocatePackFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns true, so a search using this filter cannot turn paging off.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        public bool IncludeInactive { get; set; }

        public string QuickFind { get; set; }

        public bool QuickFindCheckForLotNumber { get; set; }

        public bool ExcludeNvalneNixable { get; set; }

        public bool SearchAllSites { get; set; }

        public bool SearchAllTransferPoints { get; set; }

        /// <summary>
        /// Ids of packs to be left out of the search results.
        /// </summary>
        public List<Guid> ExcludedPackIds { get; set; }

        /// <summary>
        /// Plain flags; how they change the search is decided by the code that reads this filter.
        /// </summary>
        public bool IsMultisite { get; set; }

        public bool IsSearchFromOffiteModule { get; set; }

        // Not for use if SearchAllSites true.
        public Guid? SiteLocationId { get; set; }

        // Not for use if SearchAllTransferPoints true.
        // These would be TransferPoints on the current selected site.
        public List<Guid> DisplayTransferPointIds { get; set; }

        /// <summary>
        /// Flags that set whether product code and serial number are included in the search.
        /// </summary>
        public bool IncludeProductCodeInSearch { get; set; }

        public bool IncludeSerialNumberInSearch { get; set; }
    }
}
