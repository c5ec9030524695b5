/*
 * List response of EnumeratedValuesDTO items, adding nothing to EntityListResponse.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class EnumeratedValueListResponse : EntityListResponse<EnumeratedValuesDTO>
    {
    }
}
