/*
 * Describes one pack as scanned at a storage cabinet. It covers pack and detail ids, trackable
 * flag and lot, identity, priority, load time and loading user, quantities and an alert flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class PackTrackingStorageCabinetDTO : TransferObject
    {
        /// <summary>
        /// PackId and PackDetailId are two separate ids, so code must not use one for the other.
        /// </summary>
        public Guid PackId { get; set; }

        public Guid PackDetailId { get; set; }

        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public PackPriorityEnum CurrentPriority { get; set; }

        public DateTime? DateTimeLoaded { get; set; }

        /// <summary>
        /// The loading user's name and nullable id are separate values, so both can be empty when
        /// no user is recorded.
        /// </summary>
        public string UserLoadedName { get; set; }

        public Guid? UserLoadedId { get; set; }

        /// <summary>
        /// Quantity is an int and QtyOfInstruments a long; they are separate counts.
        /// </summary>
        public int Quantity { get; set; }

        public long QtyOfInstruments { get; set; }

        public bool IsAlertOrFlagAssigned { get; set; }
    }
}
