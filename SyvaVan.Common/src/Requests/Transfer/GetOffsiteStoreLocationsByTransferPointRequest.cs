/*
 * GetEntityListRequest extended with one TransferPointId that narrows the list to a single
 * transfer point.
 */
using System;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class GetOffsiteStoreLocationsByTransferPointRequest : GetEntityListRequest
    {
        public Guid TransferPointId { get; set; }
    }
}
