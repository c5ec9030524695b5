using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockAreaLocationFilterDTO.
    /// </summary>
    public sealed class StockAreaLocationFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        #region Constructors



        #endregion

        /// <summary>Include Inactive Stock</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Location Name</summary>
        public string LocationName { get; set; }

        /// <summary>Site Location Id</summary>
        public Guid? SiteLocationId { get; set; }

    }
}
