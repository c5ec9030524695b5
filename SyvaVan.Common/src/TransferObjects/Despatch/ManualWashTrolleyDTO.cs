using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// Trolley details shown when a trolley is scanned for manual wash. It carries the same fields
    /// as InspectionTrolleyDTO, so a change to one may need the same change in the other.
    /// </summary>
    public sealed class ManualWashTrolleyDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the trolley id
        /// </summary>
        public Guid TrolleyId { get; set; }

        /// <summary>
        /// Indicates when the trolley was loaded
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }

        /// <summary>
        ///  Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///  Gets or sets whether this trolley display name which is alphabetical and 7 characters or less
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Indicates the Reason
        /// </summary>
        public string StatusReason { get; set; }

        /// <summary>
        /// Indicates the Status
        /// </summary>
        public TrackedEntityStatusEnum Status { get; set; }

        /// <summary>
        ///  Gets or sets the unique code of this trolley
        /// </summary>
        public string UniqueCode { get; set; }

        #endregion
    }
}
