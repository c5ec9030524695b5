/*
 * Custom request that identifies the target workstation only by its Guid.
 */
using System;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class EndWorkstationDeviceSessionRequest : CustomRequest
    {
        public Guid WorkstationId { get; set; }
    }
}
