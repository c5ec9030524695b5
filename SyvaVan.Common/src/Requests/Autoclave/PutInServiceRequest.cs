using System;

namespace SyvaVan.Common.Requests.Autoclave
{
    /// <summary>
    /// Returns a autoclave to service, with an optional note.
    /// </summary>
    public sealed class PutInServiceRequest : CustomRequest
    {
        public Guid EntityId { get; set; }

        public string Reason { get; set; }
    }
}
