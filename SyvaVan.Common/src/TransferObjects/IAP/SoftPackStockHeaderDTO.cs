/*
 * Adds a batch number, an optional batch expiry, and batch and supplier ids to the stock header
 * fields.
 */
using System;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class SoftPackStockHeaderDTO : StockHeaderDTO
    {
        public String BatchNumber { get; set; }
        public DateTime? BatchExpiryDate { get; set; }
        public Guid BatchId { get; set; }
        public Guid BatchSupplierId { get; set; }
    }
}
