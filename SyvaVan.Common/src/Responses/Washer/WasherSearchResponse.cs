/*
 * Paged search results of washer header records with page and record totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherSearchResponse : SearchEntityResponse<WasherHeaderDTO>
    {
    }
}
