using System;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries cost adjustment details.
    /// This DTO encapsulates cost adjustment information.
    /// </summary>
    public abstract class StockCostAdjustmentDTO : TransferObject {
        /// <summary>
        /// This is the creation date.
        /// </summary>
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// This is the number of Stocks updated.
        /// </summary>
        public int StocksUpdated { get; set; }
    }


    ///<sumary>
    /// Filter class for filtering Cost Adjustments for paging and filtering purposes
    ///</summary>
    public sealed class StockCostAdjustmentFilterDTO : FilterTransferObject {

        /// <summary>
        /// Always true, so stock cost adjustment lists are always requested a page at a time.
        /// </summary>
        public override bool IsPagingRequired {
            get {
                return true;
            }
        }
    }
    
    /// <summary>
    /// This class encapsulates all cost adjustment information.
    /// </summary>
    public class StockCostAdjustmentFullDTO : StockCostAdjustmentDTO {
        /// <summary>
        /// This is the Cost Adjustment Type.
        /// </summary>
        /// <seealso cref="CostAdjustmentTypeEnum"/>
        public CostAdjustmentTypeEnum AdjustmentType { get; set; }
        /// <summary>
        /// This is the adjustment number.
        /// </summary>
        /// <seealso cref="float"/>
        public float Adjustment { get; set; }
        /// <summary>
        /// Whether stock items with a zero cost are included in the adjustment. It defaults to
        /// false, so they are left out unless asked for.
        /// </summary>
        public bool IncludeZeroCost { get; set; }
        /// <summary>
        /// This is the filter object for the Cost Adjustment.
        /// </summary>
        /// <seealso cref="StockItemFilterDTO"/>
        public StockItemFilterDTO StockFilter { get; set; }
    }
}
