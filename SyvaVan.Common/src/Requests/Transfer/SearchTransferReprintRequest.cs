/*
 * Search request whose filter type is TransferReprintFilterDTO; it declares no members of its own.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SearchTransferReprintRequest : SearchEntityRequest<TransferReprintFilterDTO>
    {
    }
}
