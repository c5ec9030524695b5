/*
 * Custom request that carries a single scanned code string.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetScannedStockItemRequest : CustomRequest 
     {
        /// <summary>
        /// Raw code as scanned; no parsing happens in this type.
        /// </summary>
        public string ScannedCode { get; set; }
     }
}
