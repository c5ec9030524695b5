using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockItemLookupFilterDTO.
    /// </summary>
    public sealed class StockItemLookupFilterDTO : FilterTransferObject
    {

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

        /// <summary>option to exclude stock items wiith zero stock</summary>
        public bool IncludeUnavailableStock { get; set; }

        /// <summary> Area Location Id
        /// Used to only bring stock items that have a record against this area location
        /// </summary>
        public Guid? AreaLocationId { get; set; }
    }
}
