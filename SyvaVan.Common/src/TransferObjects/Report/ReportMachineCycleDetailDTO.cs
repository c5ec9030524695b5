using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Represents a DTO that contains the detail of machine cycle.
    /// </summary>
    public sealed class ReportMachineCycleDetailDTO : TransferObject
    {
		#region Props
        /// <summary>
        /// Get or set the Unique Code.
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// Get or set the User Code.
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// Get or set the Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Get or set the Lot Number.
        /// </summary>
        public string LotNumber { get; set; }

        /// <summary>
        /// Get or set the Quantity.
        /// </summary>
        public long Quantity { get; set; }

        /// <summary>
        /// Get or set the status.
        /// </summary>
        public string State { get; set; }
        
        /// <summary>
        /// Get or set the Type. 
        /// Pack / Set / Media / Basket
        /// </summary>
        public TrackedEntityTypeEnum Type { get; set; }
		#endregion
    }
}
