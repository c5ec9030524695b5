using System;
using System.Linq;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries cost adjustment details.
    /// This DTO encapsulates cost adjustment information.
    /// </summary>
    public abstract class CostAdjustmentDTO : TransferObject {
        /// <summary>
        /// This is the creation date.
        /// </summary>
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// This is the number of packs updated.
        /// </summary>
        public int PacksUpdated { get; set; }
    }


    ///<sumary>
    /// Filter class for filtering Cost Adjustments for paging and filtering purposes
    ///</summary>
    public sealed class CostAdjustmentFilterDTO : FilterTransferObject {

        /// <summary>
        /// Always true, so cost adjustment lists are always paged.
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
    public class CostAdjustmentFullDTO : CostAdjustmentDTO {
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
        /// This is the filter object for the Cost Adjustment.
        /// </summary>
        /// <seealso cref="PackFilterDTO"/>
        public PackFilterDTO PackFilter { get; set; }
        /// <summary>
        /// This is the Pack Version change details.
        /// </summary>
        /// <seealso cref="PackVersionChangeDTO"/>
        public PackVersionChangeDTO PackVersion { get; set; }

    }
    /// <summary>
    /// This class encapsulates all Cost Adjustment information to be displayed on Header screen when requesting from a broker.
    /// </summary>
    public sealed class CostAdjustmentHeaderDTO : CostAdjustmentDTO {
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
        /// This is a flag identifying whether the cost adjustments
        /// would create a new version.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool VersionUpdated { get; set; }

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
