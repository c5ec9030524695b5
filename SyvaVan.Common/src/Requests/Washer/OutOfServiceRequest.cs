using System;

namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Takes a washer out of service, with the reason given.
    /// </summary>
    public sealed class OutOfServiceRequest : CustomRequest
    {
        public Guid EntityId { get; set; }

        public string DeactivationReason { get; set; }
    }
}
