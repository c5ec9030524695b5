using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockIssueFullDTO.
    /// </summary>
    public class StockIssueFullDTO : StockIssueDTO
    {
        /// <summary>To Location (Area Location)</summary>
        public Guid? IssueToLocationId { get; set; }

        /// <summary>From Location (Sterile Services Area)</summary>
        public Guid IssueFromLocationId { get; set; }

        /// <summary>
        /// List of issue stocks
        /// </summary>
        public List<IssueStockDTO> IssueStocks { get; set; }
        
        /// <summary>Total Quantity</summary>
        public int TotalQuantity { get { return IssueStocks.Sum(x => x.QuantityRequired); } }

        /// <summary>Record version</summary>
        public int VersionNo { get; set; }

    }
}
