using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve all operators who have done tracking activaties by status
    /// </summary>
    public sealed class GetAllTrackingHistoryOperatorsByStatusAndDateFromRequest : GetEntityListRequest
    {
        #region Properties

        /// <summary>
        /// The tracked entity status lists
        /// </summary>
        public IList<TrackedEntityStatusEnum> StatusList { get; set; }

        /// <summary>
        /// The lower limit date range to search for filter results
        /// </summary>
        public DateTime DateFrom { get; set; }

        #endregion Properties
    }
}
