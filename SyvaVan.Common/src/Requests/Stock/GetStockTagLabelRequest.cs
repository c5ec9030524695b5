/*
 * Sealed list request that adds a list of stock ids.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
using System.Collections.Generic;
using System;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStockTagLabelRequest : GetEntityListRequest
    {
        /// <summary>
        /// Ids the handler receives; null or duplicate entries are not filtered here.
        /// </summary>
        public List<Guid> StockIds { get; set; }
    }
}
