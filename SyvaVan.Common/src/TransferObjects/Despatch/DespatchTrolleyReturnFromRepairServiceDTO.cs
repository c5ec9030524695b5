using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// The Despatch Trolley Return from Repair Service DTO
    /// </summary>
    public sealed class DespatchTrolleyReturnFromRepairServiceDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets the trolley unique code
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the trolley repair service id
        /// </summary>
        public Guid TrolleyRepairServiceId { get; set; }

        /// <summary>
        /// Gets or sets the repair service type
        /// </summary>
        public RepairServiceTypeEnum Type { get; set; }

        /// <summary>
        /// Gets or sets the sent location
        /// </summary>
        public string SentLocation { get; set; }

        /// <summary>
        /// Gets or sets the reason
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the return comment
        /// </summary>
        public string ReturnComment { get; set; }
    }
}
