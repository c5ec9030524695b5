/*
 * List request narrowed by a non-nullable TransferSiteId, defaulting to Guid.Empty.
 */
using System;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetAvailableTrolleyListForSiteRequest : GetEntityListRequest
    {
        public Guid TransferSiteId { get; set; }
    }
}
