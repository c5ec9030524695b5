using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    // Used by the 'alert/flag' widget
    public sealed class PackItemActionReturnDTO :VersionedObject
    {
        /// <summary>
        /// Id of the stock item the action applies to.
        /// </summary>
        public Guid ItemID { get; set; }  
        public string Description { get; set; } 
        public string UniqueCode { get; set; } 
        public string UserCode { get; set; } // visible in the widget label, not actually part of the underlying itemaction record. Its in tblStock and is not part of the pack as such
        public RepairServiceTypeEnum Type { get; set; } // Used to map to the repairservicetype in tblPackRepairService
        public Guid? RepairServiceLocationId { get; set; } // Used to map to the repairservicelocationid in tblPackRepairService
        public string Reason { get; set; } // Used to map to the 'Reason' in tblPackRepairService
        public Guid RecordId { get; set; } // Gives us the ID of the record in tblPackRepairService
        /// <summary>
        /// Number of items sent for the action.
        /// </summary>
        public int Quantity { get; set; }
        public string SentLocation { get; set; }
        public string ReturnComment { get; set; } // stores what the user enters in the comment box in the widget, maps to a dedicated column in the tblPackRepairService table
        /// <summary>
        /// Decimal keeps repair costs exact.
        /// </summary>
        public decimal Cost { get; set; } // Used to map to the 'Cost' in tblPackRepairService
    }
}
