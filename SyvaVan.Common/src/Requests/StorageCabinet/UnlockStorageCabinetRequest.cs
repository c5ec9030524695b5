/*
 * Request message carrying one storage cabinet id, the same shape as the lock request.
 */
using Agatha.Common;
using System;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    public sealed class UnlockStorageCabinetRequest : CustomRequest
    {
        public Guid StorageCabinetId { get; set; }
    }
}
