using SyvaVan.Common.TransferObjects.Inventory;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to remove the pending media
    /// </summary>
    public sealed class RemoveNonConformancePendingMediaRequest : CustomRequest
    {
        /// <summary>
        /// List of pending media to remove
        /// </summary>
        public List<NonConformanceMediaDTO> PendingRecordsToRemove { get; set; }
    }
}
