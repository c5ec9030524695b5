/*
 * Request message whose only member of its own is a single storage cabinet id.
 */
using Agatha.Common;
using System;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    public sealed class LockStorageCabinetRequest : CustomRequest
    {
        public Guid StorageCabinetId { get; set; }
    }
}
