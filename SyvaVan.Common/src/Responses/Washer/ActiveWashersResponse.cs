/*
 * Paged list of active washer records with paging totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ActiveWashersResponse : SearchEntityResponse<ActiveWasherDTO>
    {
    }
}
