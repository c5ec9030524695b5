using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object for the paging and filtering of CheckStockInPackDTO
    /// </summary>
    public sealed class CheckStockInPackFilterDTO : StockHeaderDTO
    {
        #region Public Properties

        /// <summary>
        /// Stock header used as the search entity, together with the ids of the packs to check.
        /// </summary>
        public StockHeaderDTO EntityDTO { get; set; }
        
        public List<Guid> PackIds { get; set; }

        #endregion
    }
}
