using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to check if a pack item header is only used at
    /// the current site
    /// </summary>
    public sealed class CheckHeaderIsOnlyUsedAtCurrentSiteRequest : GetEntityRequest
    {
        /// <summary>
        /// Id of Header to check
        /// </summary>
        public Guid HeaderId { get; set; }
    }
}
