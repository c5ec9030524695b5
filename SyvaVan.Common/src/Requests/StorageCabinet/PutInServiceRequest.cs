using System;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Returns a storage cabinet to service, with an optional note.
    /// </summary>
    public sealed class PutInServiceRequest : CustomRequest
    {
        public Guid EntityId { get; set; }

        public string Reason { get; set; }
    }
}
