/*
 * Sealed search request typed on StoreLocationFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchStoreLocationRequest : SearchEntityRequest<StoreLocationFilterDTO> { }
}
