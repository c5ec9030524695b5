using SyvaVan.Common.TransferObjects.Inventory;
using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for closing a pending item action
    /// </summary>
    public sealed class ClosePendingItemActionRequest : CustomRequest 
    { 
        /// <summary>
        /// Id of the pending item action to close, with an optional comment.
        /// </summary>
        public Guid Id { get; set; }
        public String Comment { get; set; }
    }
}
