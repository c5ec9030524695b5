using System;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for recovery (reactivation) of one removed entity by its id.
    /// </summary>
    public abstract class RecoverEntityRequest : CustomRequest
    {
        public Guid EntityId { get; set; }
    }
}
