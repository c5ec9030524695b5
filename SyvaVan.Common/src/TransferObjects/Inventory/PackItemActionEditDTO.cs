/*
 * Holds the edit state for one pack item action. It keeps the type and reason next to their
 * original values, along with quantity, cost, repair location, concession details and a print
 * flag.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackItemActionEditDTO : TransferObject
    {
        /// <summary>
        /// Starts PackConcession as an empty PackConcessionDTO, so its properties can be set
        /// straight away without a null check. Assigning null later removes that guarantee.
        /// </summary>
        public PackItemActionEditDTO()
        {
            this.PackConcession = new PackConcessionDTO();
        }

        public Guid ItemID { get; set; }

        public string Description { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        /// <summary>
        /// Type and OriginalType are kept side by side, as are Reason and OriginalReason, so the
        /// edited values can be compared with the starting ones.
        /// </summary>
        public RepairServiceTypeEnum Type { get; set; }

        public RepairServiceTypeEnum OriginalType { get; set; }

        public Guid? RepairServiceLocationId { get; set; }

        public string RepairServiceLocationName { get; set; }

        public string Reason { get; set; }

        public string OriginalReason { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// Decimal, so the cost keeps exact base-10 fractions such as 0.10.
        /// </summary>
        public decimal Cost { get; set; }

        public bool AllowConcession { get; set; }

        public PackConcessionDTO PackConcession { get; set; }

        public bool PrintLabel { get; set; }
    }
}
