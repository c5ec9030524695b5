/*
 * Summarises a stock item for listings: identity, supplier and manufacturer details, expiry and
 * stock levels. Four read-only checks classify the level against the minimum and maximum, and the
 * expiry date against the current time, all returning StockFilterTypeEnum values.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Stock item summary
    /// </summary>
    public sealed class ReceiveStockSummaryDTO : TransferObject
    {
        /// <summary>Is Active return true</summary>
        public bool IsActive { get; set; }

        /// <summary>Stock Description</summary>
        public string Description { get; set; }

        /// <summary>Stock Unique Code</summary>
        public string UniqueCode { get; set; }

        /// <summary>Stock GS1</summary>
        public string GS1Code { get; set; }

        /// <summary>Stock Type</summary>
        public string StockType { get; set; }


        /// <summary>Manufacturer name</summary>
        public string ManufacturerName { get; set; }

        /// <summary>Supplier name</summary>
        public string SupplierName { get; set; }

        /// <summary>Supplier Stock Keeping Unit</summary>
        public string SupplierSKU { get; set; }

        /// <summary>Product Code</summary>
        public string Barcode { get; set; }


        /// <summary>Expiry Date</summary>
        public DateTime? ExpiryDate { get; set; }

        /// <summary>Stock Level</summary>
        public int StockLevel { get; set; }


        /// <summary>Minimum Level</summary>
        public int MinimumLevel { get; set; }


        /// <summary>Maximum Level</summary>
        public Int32? MaximumLevel { get; set; }
        

        /// <summary>Stock level check</summary>
        public StockFilterTypeEnum StockLevelCheck
        {
            get
            {
                // A level equal to the minimum already counts as Below. This test runs first, so
                // it wins even when the maximum is also exceeded.
                if (this.StockLevel <= this.MinimumLevel) return StockFilterTypeEnum.Below;

                // AboveMax needs a maximum that is set, positive and lower than the level. With
                // minimum 5 and maximum 20, level 5 gives Below, 20 gives Above and 21 gives
                // AboveMax, while a null or zero maximum never yields AboveMax.
                if (this.MaximumLevel.HasValue)
                    if (this.MaximumLevel.Value > 0)
                        if (this.MaximumLevel.Value < this.StockLevel)
                            return StockFilterTypeEnum.AboveMax;

                return StockFilterTypeEnum.Above;
            }
        }

        public StockFilterTypeEnum StockLevelMinimumCheck
        {
            get
            {
                if (this.StockLevel <= this.MinimumLevel) return StockFilterTypeEnum.Below;
                return StockFilterTypeEnum.Above;
            }
        }

        public StockFilterTypeEnum StockLevelMaximumCheck
        {
            get
            {
                // Same maximum test as StockLevelCheck without the minimum step, so a level at or
                // below the minimum still returns Above here.
                if (this.MaximumLevel.HasValue)
                    if (this.MaximumLevel.Value > 0)
                        if (this.MaximumLevel.Value < this.StockLevel)
                            return StockFilterTypeEnum.AboveMax;
                return StockFilterTypeEnum.Above;
            }
        }

        public StockFilterTypeEnum StockExpiredCheck
        {
            get
            {
                // Below is reused here to mean expired. An expiry date earlier than the local
                // DateTime.Now gives Below, while a missing date or one not yet past gives Above,
                // so the result can change between reads as time passes.
                if(this.ExpiryDate.HasValue)
                {
                    if(this.ExpiryDate.Value < DateTime.Now)
                    {
                        return StockFilterTypeEnum.Below;
                    }
                }
                return StockFilterTypeEnum.Above;
            }
        }
    }
}
