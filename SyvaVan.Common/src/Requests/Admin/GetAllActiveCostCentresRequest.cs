/*
 * Fixes LookupType to TransferPointCostCentre for a lookup list request that has no client
 * response caching attribute.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetAllActiveCostCentresRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.TransferPointCostCentre; } }
    }
}
