/*
 * Sealed save request carrying one ReceiveStockFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveReceiveStockRequest : SaveEntityRequest<ReceiveStockFullDTO> { }
}
