/*
 * Paged search results of theatre product type header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreProductTypeSearchResponse : SearchEntityResponse<TheatreProductTypeHeaderDTO>
    {
    }
}
