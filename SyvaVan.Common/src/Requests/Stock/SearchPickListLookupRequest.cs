/*
 * Sealed search request typed on StockIssueFilterDTO, with no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SearchPickListLookupRequest : SearchEntityRequest<StockIssueFilterDTO> { }
}
