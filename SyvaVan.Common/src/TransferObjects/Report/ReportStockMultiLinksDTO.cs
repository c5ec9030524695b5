using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    // SKB Gap 181: SDG v1.84 A.1.88 Stock Multi Links
    public sealed class ReportStockMultiLinksDTO: TransferObject
    {
        #region Properties
        /// <summary>
        /// Holds the old stock entries together with their linked packs. The list is not created
        /// here, so it may be null.
        /// </summary>
        public List<Inventory.StockWithPacksDTO> OldStockWithPacks { get; set; }
        #endregion
    }
}
