using System.Linq;
namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This class encapsulates all Stock Cost Adjustment information to be displayed on Header screen when requesting from a broker.
    /// </summary>
    public sealed class StockCostAdjustmentHeaderDTO : StockCostAdjustmentDTO {
        /// <summary>
        /// This is the fixed adjustment number.
        /// </summary>
        /// <seealso cref="float"/>
        public float Fixed { get; set; }
        /// <summary>
        /// This is the percentage adjustment number.
        /// </summary>
        /// <seealso cref="float"/>
        public float Percent { get; set; }
        /// <summary>
        /// This is the site location name for the Cost Adjustment
        /// </summary>
        /// <seealso cref="string"/>
        public string SiteLocationName { get; set; }
        /// <summary>
        /// This is the name of the operator who has created this Cost Adjustment.
        /// </summary>
        /// <seealso cref="string"/>
        public string CreationOperatorName { get; set; }

    }

}
