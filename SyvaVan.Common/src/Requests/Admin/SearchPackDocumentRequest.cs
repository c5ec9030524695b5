/*
 * Search request filtered by PackDocumentFilterDTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchPackDocumentRequest : SearchEntityRequest<PackDocumentFilterDTO>
    {
    }
}
