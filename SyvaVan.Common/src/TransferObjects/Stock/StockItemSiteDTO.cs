using Agatha.Common;
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockItemSiteDTO.
    /// </summary>
    public class StockItemSiteDTO : TransferObject
    {
        #region Constructors

        /// <summary>
        /// Constructs a new default instance of the <see cref="StockItemSiteDTO"/> class.
        /// </summary>
        public StockItemSiteDTO()
		{

		}
		#endregion

        /// <summary>Stock Item Id</summary>
        public Guid StockItemId { get; set; }

        /// <summary>SiteLocation Id</summary>
        public Guid SiteLocationId { get; set; }

        /// <summary>Case cost</summary>
        public decimal CaseCost { get; set; }

        /// <summary>Unit cost</summary>
        public decimal UnitCost { get; set; }

        /// <summary>minimum stock level at this site</summary>
        public int MinimumStockLevel { get; set; }

        /// <summary>maximum stock level at this site</summary>
        public int? MaximumStockLevel { get; set; }

    }
}
