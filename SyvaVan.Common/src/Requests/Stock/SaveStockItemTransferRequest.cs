/*
 * Sealed save request carrying one TransferStockItemDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStockItemTransferRequest : SaveEntityRequest<TransferStockItemDTO> { }

}
