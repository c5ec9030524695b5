/*
 * List request narrowed by one EnumeratedTypeEnum value held in Type.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetAllEnumeratedValuesByTypeRequest: GetEntityListRequest
    {
        public EnumeratedTypeEnum Type { get; set; }
    }
}
