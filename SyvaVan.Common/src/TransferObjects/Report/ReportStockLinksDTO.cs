/*
 * Pairs an old stock header with the new one it links to, together with a list of pack entries for
 * the report.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportStockLinksDTO : TransferObject
    {
        /// <summary>
        /// Old -> New
        /// </summary>
        public StockHeaderDTO OldStock { get; set; }
        public StockHeaderDTO NewStock { get; set; }

        public List<PackStockQuickUpdateDTO> PackList { get; set; }
    }
}
