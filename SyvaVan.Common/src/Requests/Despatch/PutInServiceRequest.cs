using System;

namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Returns a trolley to service, with an optional note.
    /// </summary>
    public sealed class PutInServiceRequest : CustomRequest
    {
        public Guid EntityId { get; set; }

        public string Reason { get; set; }
    }
}
