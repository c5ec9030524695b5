/*
 * Describes one item of a soft pack in two parts. The first is the stock it uses, with codes,
 * description, quantity, sort order and optional figures. The second is the batch it came from,
 * with batch number, expiry, active flag and supplier.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public class GetSoftPackItemDTO : TransferObject
    {
        #region [+States: Stock]

        /// <summary>
        /// Nullable, unlike SoftPackItemBatchId and SoftPackItemBatchSupplierId, which hold
        /// Guid.Empty when unset.
        /// </summary>
        public Guid? StockId { get; set; }
        public Int32 SortOrder { get; set; }

        public String StockCode { get; set; }
        public String StockUserCode { get; set; }
        public String StockDescription { get; set; }
        public Int32 Quantity { get; set; }
        public Single? StockSMV { get; set; }
        public Single? StockCharge { get; set; }
        public String StockItemTypeDescription { get; set; }
        public String StockSupplier { get; set; }
        public Boolean IsStockImageAssigned { get; set; }

        #endregion

        public Boolean IsSoftPackItem { get; set; }
        #region [+States: Batches]

        public String SoftPackItemBatchNumber { get; set; }
        public Guid SoftPackItemBatchId { get; set; }
        public DateTime? SoftPackItemBatchExpiryDate { get; set; }
        public Boolean SoftPackItemBatchIsActive { get; set; }
        public String SoftPackItemBatchSupplier { get; set; }
        public Guid SoftPackItemBatchSupplierId { get; set; }
        #endregion
    }
}
