/*
 * Sealed list-save request carrying ReceiveStockFullDTO items through SaveEntityListRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveReceiveStockListRequest : SaveEntityListRequest<ReceiveStockFullDTO> { }  
}
