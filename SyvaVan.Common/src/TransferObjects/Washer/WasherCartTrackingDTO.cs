/*
 * Tracking snapshot of a washer cart, holding status, load time and assigned chamber.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using SyvaVan.Common.Enums;
    using TransferObjects.Inventory;

    public sealed class WasherCartTrackingDTO : VersionedObject
    {
        public string Name { get; set; }

        public string UniqueCode { get; set; }

        public TrackedEntityStatusEnum Status { get; set; }

        /// <summary>
        /// Null when the cart has not been loaded.
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }

        public int? ChamberNumber { get; set; }
    }
}
