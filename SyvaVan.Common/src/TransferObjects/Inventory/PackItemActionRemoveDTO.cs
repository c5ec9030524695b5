/*
 * Carries one pack item for removal, with its quantities, cost, repair-service target, concession
 * and label option. The constructor always creates PackConcession, so a new instance never holds a
 * null concession until someone replaces it.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    // used by BackEnd and FrontEnd - for remove items from pack dTO in NC Reportable Pack Items
    public sealed class PackItemActionRemoveDTO : TransferObject
    {
        #region  Constructor
        public PackItemActionRemoveDTO()
        {
            // Creates the concession object up front, so it can be filled in without a null check.
            PackConcession = new PackConcessionDTO();
        }
        #endregion

        public Guid ItemID { get; set; }
        public string Description { get; set; }
        public string UniqueCode { get; set; } 
        public string UserCode { get; set; } 
        public RepairServiceTypeEnum Type { get; set; } 
        public Guid? RepairServiceLocationId { get; set; } 
        public string Reason { get; set; } 
        /// <summary>
        /// Quantity, RemovedQuantity, QuantityToRemove and RemovableQuantity are separate integers,
        /// and nothing in this class ties them together.
        /// </summary>
        public int Quantity { get; set; } 
        public int RemovedQuantity { get; set; }
        public int QuantityToRemove { get; set; }
        public int RemovableQuantity { get; set; }
        public decimal Cost { get; set; }
        public bool AllowConcession { get; set; }
        /// <summary>
        /// Nullable, so a pack with no lot can leave it null.
        /// </summary>
        public int? PackLot { get; set; }
        public PackConcessionDTO PackConcession { get; set; }
        public bool PrintLabel { get; set; }
    }
}
