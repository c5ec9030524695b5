/*
 * Records a batch issue: the stock item, quantity, batch number, optional expiry, creation time
 * and the code that was scanned.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class BatchIssueHistoryDTO : TransferObject
    {
        public StockHeaderDTO Stock { get; set; }
        public Int32 Quantity { get; set; }
        public String BatchNumber { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime CreationDate { get; set; }
        public String ScannedCode { get; set; }
    }
}
