/*
 * Sealed SearchEntityRequest filtered by a ContactFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchContactRequest: SearchEntityRequest<ContactFilterDTO>
    {}
}
