/*
 * Search request over WasherCartFilterDTO, the same filter GetActiveWasherCartRequest uses.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SearchWasherCartRequest : SearchEntityRequest<WasherCartFilterDTO>
    {
    }
}
