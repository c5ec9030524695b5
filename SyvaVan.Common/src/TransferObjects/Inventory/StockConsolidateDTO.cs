/*
 * Pairs a pack version change with the stock ids to replace, plus flags for archiving and for
 * including archived packs and all sites.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class StockConsolidateDTO : TransferObject
    {
        public PackVersionChangeDTO PackVersionChange { get; set; }

        public IList<Guid> StockToReplaceList { get; set; }

        public bool ArchiveStock { get; set; }

        public bool IncludeArchivedPacks { get; set; }

        public bool IncludeAllSites { get; set; }
    }
}
