/*
 * A memberless entity list request type, declared without client response caching.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class GetDailyProductionThroughputAreaStatusesRequest : GetEntityListRequest { }
}
