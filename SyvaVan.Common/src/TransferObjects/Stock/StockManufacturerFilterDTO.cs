using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockManufacturerFilterDTO.
    /// </summary>
    public sealed class StockManufacturerFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        #region Constructors



        #endregion

        /// <summary>Include Inactive Stock</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Manufacturer description</summary>
        public string Description { get; set; }

        /// <summary>Manufacturer code</summary>
        public string CoreCode { get; set; }

    }
}
