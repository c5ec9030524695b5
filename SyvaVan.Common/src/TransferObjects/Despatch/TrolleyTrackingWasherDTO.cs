using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// Trolley DTO to be used after a trolley is scanned into the Wash Machine
    /// </summary>
    public sealed class TrolleyTrackingWasherDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Indicates when the trolley was loaded
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }

        /// <summary>
        ///  Gets or sets the unique code of this trolley
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        ///  Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///  Gets or sets whether this trolley display name which is alphabetical and 7 characters or less
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// the user loaded the trolley
        /// </summary>
        public string UserLoadedName { get; set; }

        /// <summary>
        /// Gets or sets the user loaded id
        /// </summary>
        public Guid? UserLoadedId { get; set; }

        /// <summary>
        /// Indicates the Status
        /// </summary>
        public TrackedEntityStatusEnum Status { get; set; }

        /// <summary>
        /// Indicates if the Trolley is assigned to an Alert or a Flagged Item
        /// </summary>
        public bool IsAlertOrFlagAssigned { get; set; }

        /// <summary>
        /// Indicates if the trolley has failed to wash
        /// </summary>
        public bool IsFailedWash { get; set; }

        /// <summary>
        /// Gets or sets the new reason to fail washing
        /// </summary>
        public string FailReason { get; set; }

        /// <summary>
        /// Gets or sets  whether this trolley need machine wash or manual Wash
        /// </summary>
        public LookupNameEnum TrolleyWashMethod { get; set; }
        #endregion
    }
}
