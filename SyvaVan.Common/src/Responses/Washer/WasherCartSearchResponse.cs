/*
 * Paged search results of washer cart header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherCartSearchResponse : SearchEntityResponse<WasherCartHeaderDTO>
    {
    }
}
