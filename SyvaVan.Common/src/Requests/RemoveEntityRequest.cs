using System;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for removal (deactivation) of one entity by its id.
    /// </summary>
    public abstract class RemoveEntityRequest : CustomRequest
    {
        public Guid EntityId { get; set; }
    }
}
