using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockIssueDTO.
    /// </summary>
    public class StockIssueDTO : VersionedObject
    {
        /// <summary>Area Location Name</summary>
        public string IssueToLocation { get; set; }

        /// <summary>Sterile Services Area Location Name</summary>
        public string IssueFromLocation { get; set; }
        
        /// <summary>Last updated by first name</summary>
        public string LastUpdatedBy { get; set; }
        
        /// <summary>Created by first name</summary>
        public string CreatedBy { get; set; }

        /// <summary>Issue Unique code</summary>
        public string UniqueCode { get; set; }
        
        /// <summary>Status</summary>
        public StockIssueStatusEnum Status { get; set; }

        /// <summary>Number of Active user sessions</summary>
        public int NoOfActiveSessions { get; set; }

        /// <summary>Date Created</summary>
        public DateTime CreationDate { get; set; }
    }
}
