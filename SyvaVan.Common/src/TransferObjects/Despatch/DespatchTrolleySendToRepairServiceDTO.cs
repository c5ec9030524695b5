using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// The Despatch Trolley Send to Repair Service DTO
    /// </summary>
    public sealed class DespatchTrolleySendToRepairServiceDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the repair service type
        /// </summary>
        public RepairServiceTypeEnum Type { get; set; }

        /// <summary>
        /// Gets or sets the reason for the repair service type
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the repair service location id
        /// </summary>
        public Guid RepairServiceLocationId { get; set; }
    }
}
