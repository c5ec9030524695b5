/*
 * Paged search results of store location header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StoreLocationSearchResponse : SearchEntityResponse<StoreLocationHeaderDTO>
    {
    }
}
