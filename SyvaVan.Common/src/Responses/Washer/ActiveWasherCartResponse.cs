/*
 * Paged list of active washer cart records with paging totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ActiveWasherCartResponse : SearchEntityResponse<ActiveWasherCartDTO>
    {
    }
}
