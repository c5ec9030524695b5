/*
 * A memberless search request whose filter type is LookupFilterDTO.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchPackItemHeaderRequest : SearchEntityRequest<LookupFilterDTO> { }
}
