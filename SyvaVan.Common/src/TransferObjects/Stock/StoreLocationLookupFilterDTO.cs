using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StoreLocationLookupFilterDTO.
    /// </summary>
    public sealed class StoreLocationLookupFilterDTO : FilterTransferObject
    {
        #region Constructors


        #endregion

        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        /// <summary>
        /// Search Value
        /// </summary>
        public string SearchText { get; set; }


        /// <summary>Include Inactive records</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Whether to bring all area locations</summary>
        public bool IncludeAllAreaLocation { get; set; }

        /// <summary>Area Location Id</summary>
        public Guid? AreaLocationId { get; set; }

        /// <summary>Site Location Id</summary>
        public Guid? SiteLocationId { get; set; }
    }
}
