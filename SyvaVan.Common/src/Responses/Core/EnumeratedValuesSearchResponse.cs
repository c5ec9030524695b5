/*
 * Search response over EnumeratedValuesHeaderDTO rows; declares no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class EnumeratedValuesSearchResponse : SearchEntityResponse<EnumeratedValuesHeaderDTO>
    {
    }
}
