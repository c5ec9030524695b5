/*
 * Shared base for washer cart views. It holds status, name, code, chamber, deactivation reason,
 * active session count and item limits.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using SyvaVan.Common.Enums;

    public abstract class WasherCartDTO : VersionedObject
    {
        public TrackedEntityStatusEnum Status { get; set; }

        public string Name { get; set; }

        public string UniqueCode { get; set; }

        /// <summary>
        /// Null when the cart is not assigned to a chamber.
        /// </summary>
        public int? ChamberNumber { get; set; }

        public string DeactivationReason { get; set; }

        public int NoOfActiveSessions { get; set; }

        public int MaxItems { get; set; }

        public int MaxStockItems { get; set; }
    }
}
