/*
 * Search request using EnumeratedValuesFilterDTO, the same filter as
 * SearchEnumeratedValuesRequest.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetWarningsRequest : SearchEntityRequest<EnumeratedValuesFilterDTO>
    { }
}
