using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Reply to a stock import, with the ids of the stock items it added.
    /// </summary>
    public sealed class ImportStocksResponse : CustomResponse
    {
        public List<Guid> AddedStockIds { get; set; }
    }
}
