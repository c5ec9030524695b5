/*
 * Sealed save request whose entity payload is typed as StoreLocationFullDTO by the generic base.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStoreLocationRequest : SaveEntityRequest<StoreLocationFullDTO> { }
}
