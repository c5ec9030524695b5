/*
 * Paged search results of theatre header records with page and record totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreSearchResponse : SearchEntityResponse<TheatreHeaderDTO>
    {
    }
}
