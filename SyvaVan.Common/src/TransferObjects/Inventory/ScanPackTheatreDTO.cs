/*
 * Theatre scan result. It holds the pack header, flags for a missing autoclave and a skipped
 * status update, and an expiry date. It also holds warning details: acknowledgement, operator,
 * user name, a numeric value, a description and notifications.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;

    public sealed class ScanPackTheatreDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public PackHeaderDTO Pack { get; set; }

        public bool NoAutoclaveFound { get; set; }

        public DateTime? ExpiredDate { get; set; }

        public bool SkipStatusUpdate { get; set; }

        public bool HasAcknowledgedWarning { get; set; }

        public Guid? WarningOperatorId { get; set; }

        public string WarningTheatreUserName { get; set; }

        /// <summary>
        /// Held as a long rather than as an enum type.
        /// </summary>
        public long WarningEnumeratedValue { get; set; }

        public string WarningDescription { get; set; }

        public string WarningNotifications { get; set; }
        #endregion
    }
}
