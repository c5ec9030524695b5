/*
 * List request narrowed by a non-nullable TransferPointId, defaulting to Guid.Empty.
 */
using System;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetAvailableTrolleyListForTransferReceiveRequest: GetEntityListRequest
    {
        public Guid TransferPointId { get; set; }
    }
}
