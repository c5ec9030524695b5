using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockIssueFilterDTO.
    /// </summary>
    public sealed class StockIssueFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns: {true} Indicates that paging is required
        /// </summary>
        public override bool IsPagingRequired { get {	return true;} }

        /// <summary>Unique Code</summary>
        public string UniqueCode { get; set; }
        
        /// <summary>List of status</summary>
        public IList<StockIssueStatusEnum> StatusList { get; set; }

        /// <summary>From Location Id (Sterile Services Area)</summary>
        public Guid? FromLocationId { get; set; }

        /// <summary>No active user sessions</summary>
        public bool NoActiveUser { get; set; }

        /// <summary>Include Inactive Records</summary>
        public bool IncludeInactive { get; set; }

        /// <summary>Include Issued records</summary>
        public bool? IncludeIssued { get; set; }
        
        /// <summary>To Location Id (Area Location)</summary>
        public Guid? ToLocationId { get; set; }

        /// <summary>Site Location to be filtered against</summary>
        public Guid SiteLocationId { get; set; }
                
        /// <summary>Exclude Received records</summary>
        public bool ExcludeReceived { get; set; }
        
    }
}
