using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StoreLocationFilterDTO.
    /// </summary>
    public sealed class StoreLocationFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        #region Constructors



        #endregion

        /// <summary>Include Inactive Stock</summary>
        public bool IncludeInactive { get; set; }


        /// <summary>site location identifier</summary>
        public Guid? SiteLocationId { get; set; }

        /// <summary>Area location identifier</summary>
        public Guid? AreaLocationId { get; set; }

        /// <summary>
        /// Store location distinct level one
        /// </summary>
        public string StoreLocationLevel1 { get; set; }

        
        /// <summary>
        /// Store location distinct level two
        /// </summary>
        public string StoreLocationLevel2 { get; set; }

        
        /// <summary>
        /// Store location distinct level three
        /// </summary>
        public string StoreLocationLevel3 { get; set; }


        /// <summary>
        /// Include all area locations ?
        /// </summary>
        public bool IncludeAllAreaLocation { get; set; }
    }
}
