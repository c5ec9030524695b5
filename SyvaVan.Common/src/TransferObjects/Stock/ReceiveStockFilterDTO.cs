using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    //=========================================================================
    /// <summary>
    /// Description of ReceiveStockFilterDTO.
    /// </summary>
    //=========================================================================
    public sealed class ReceiveStockFilterDTO : FilterTransferObject
    {
        #region Constructors


        #endregion

        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        /// <summary>Include Inactive Stock</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Area location else SSD</summary>
        public Guid? StockAreaLocationId { get; set; }

        /// <summary>site location id</summary>
        public Guid SiteLocationId { get; set; }

        /// <summary>Stock Id</summary>
        public Guid StockId { get; set; }

        /// <summary>Store Location Levle 1</summary>
        public string StoreLocationLevel1 { get; set; }
                
        /// <summary>Store Location Levle 1 Id</summary>
        public Guid? StoreLocationLevel1Id { get; set; }

        /// <summary>Expiry Date</summary>
        public DateTime? ExpiryDate { get; set; }

        /// <summary>Date Filter Type</summary>
        public StockFilterTypeEnum DateFilterType { get; set; }

        /// <summary>Include item with no remaining stock</summary>
        public bool IncludeNoStockRemaining { get; set; }

        /// <summary>Include Stock Items for SSD and all Areas</summary>
        public bool IncludeForWholeSite { get; set; }
    }
}
