/*
 * Search request whose filter type is WasherFilterDTO; it declares no members of its own.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SearchWasherRequest : SearchEntityRequest<WasherFilterDTO>
    {
    }
}
