using System;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for fetches of one entity by its id; subclasses add only their own options.
    /// </summary>
    public abstract class GetEntityRequest : CustomRequest
    {
        /// <summary>
        /// Id of the entity wanted; a Guid, so never null.
        /// </summary>
        public Guid EntityId { get; set; }
    }
}
