using SyvaVan.Common.TransferObjects.Inventory;
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for bulk signing off non-conformance records
    /// </summary>
    public sealed class SaveNonConformanceBulkSignOffRequest : CustomRequest 
    {
        /// <summary>
        /// List of non-conformance records
        /// </summary>
        public ICollection<Guid> NonConformanceIds { get; set; }
        /// <summary>
        /// The sign off comment
        /// </summary>
        public String SignOffComment { get; set; }
    }
}
