/*
 * Search request using EnumeratedValuesFilterDTO, the same filter as GetWarningsRequest.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchEnumeratedValuesRequest: SearchEntityRequest<EnumeratedValuesFilterDTO>
    { }
}
