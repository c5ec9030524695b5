using SyvaVan.Common.TransferObjects.Inventory;
using System.Collections.Generic;
using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to get the active non-conformance packs checking for null packIds
    /// </summary>
    public sealed class GetActiveNonConformanceRequest : CustomRequest
    {
        /// <summary>
        /// Id of pack to check against
        /// </summary>
        public ICollection<Guid> PackIds { get; set; }
    }
}
