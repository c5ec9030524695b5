/*
 * Search request whose filter type is OffsiteReceivedFilterDTO; it declares no members of its own.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SearchOffsiteReceivedRequest : SearchEntityRequest<OffsiteReceivedFilterDTO>
    {
    }
}
