/*
 * Custom request that carries one ImportCSVStockDTO to its handler.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveImportCSVStocksRequest : CustomRequest
    {
        /// <summary>
        /// A reference-typed payload, so it is null until the sender assigns it.
        /// </summary>
        public ImportCSVStockDTO ImportInfo { get; set; }
    }
}
