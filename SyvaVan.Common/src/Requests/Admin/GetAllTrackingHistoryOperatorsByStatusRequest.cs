using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve all operators who have done tracking activaties by status
    /// </summary>
    public sealed class GetAllTrackingHistoryOperatorsByStatusRequest : GetEntityListRequest
    {
        #region Properties

        /// <summary>
        /// The tracked entity status lists
        /// </summary>
        public IList<TrackedEntityStatusEnum> StatusList { get; set; }

        #endregion Properties
    }
}
