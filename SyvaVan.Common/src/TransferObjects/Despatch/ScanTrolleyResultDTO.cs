using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.DTOAttributes;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to returns status of operation after a operator scans a trolley
    /// Only info that is scanned into the trolley at this stage is the Code
    /// The Trolley info determines the logic of what will be put into the trolley
    /// </summary>
    public sealed class ScanTrolleyResultDTO : ScanTrolleyResultBaseDTO
    {
        /// <summary>
        /// Notifications starts as an empty list, so callers can add messages without a null check.
        /// </summary>
        public ScanTrolleyResultDTO()
        {
            Notifications = new List<string>();
        }

        #region Public Properties

        /// <summary>
        /// the submitted trolley info
        /// </summary>
        [NavigationProperty(IsFull = false)]
        public TrolleyHeaderDTO Trolley { get; set; }

        /// <summary>
        /// Warning values for the trolley and for its packs, kept as separate long fields.
        /// </summary>
        public long TrolleySpecificWarnings { get; set; }

        public long PackSpecificWarnings { get; set; }

        /// <summary>
        /// Indicates whether the trolley does not belong to the current site
        /// </summary>
        public bool IsOffSiteTrolley { get; set; }

        #endregion
    }
}
