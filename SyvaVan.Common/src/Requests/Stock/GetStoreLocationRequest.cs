/*
 * Sealed single-entity request that adds nothing to GetEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStoreLocationRequest : GetEntityRequest { }
}
