using System;

namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Returns a washer to service, with an optional note.
    /// </summary>
    public sealed class PutInServiceRequest : CustomRequest
    {
        public Guid EntityId { get; set; }

        public string Reason { get; set; }
    }
}
