/*
 * Search request over WasherCartFilterDTO, the same filter that SearchWasherCartRequest uses.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetActiveWasherCartRequest : SearchEntityRequest<WasherCartFilterDTO>
    {
    }
}
