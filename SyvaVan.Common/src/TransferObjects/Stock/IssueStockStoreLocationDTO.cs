using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of IssueStockStoreLocationDTO.
    /// </summary>
    public class IssueStockStoreLocationDTO : VersionedObject
    {
        /// <summary>Receive Stock Id</summary>
        public Guid? RecieveStockId { get; set; }
        
        /// <summary>Issue Quantity</summary>
        public int IssueQuantity { get; set; }
        
        /// <summary>Is Primary Store True or False</summary>
        public bool IsPrimary { get; set; }

        /// <summary>Is Alternative Store</summary>
        public bool IsAlternative { get { return !IsPrimary; } }

        /// <summary>Store Location Id</summary>
        public Guid StoreLocationId { get; set; }
        /// <summary>
        /// Display name for StoreLocationId; nothing here keeps the two in step.
        /// </summary>
        public string StoreLocationName { get; set; }

        /// <summary>Expiry Date</summary>
        public DateTime? ExpiryDate { get; set; }

        /// <summary>Batch Reference</summary>
        public string BatchReference { get; set; }

        /// <summary>Remaining Quantity</summary>  
        public int RemainingQuantity { get; set; }

        /// <summary>
        /// Has Expired Acknowledged
        /// </summary>
        public bool HasExpiredAcknowledged { get; set; }

        /// <summary>
        /// Expired Confirmation operator
        /// </summary>
        public Guid? ExpiredConfirmationOperator { get; set; }
    }
}
