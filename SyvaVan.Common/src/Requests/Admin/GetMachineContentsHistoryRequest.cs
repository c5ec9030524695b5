using System;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the machine content history
    /// </summary>
    public sealed class GetMachineContentsHistoryRequest : GetEntityListRequest
    {
        #region Properties

        /// <summary>
        /// The tracking history id
        /// </summary>
        public Guid ParentHistoryId { get; set; }

        #endregion Properties
    }
}
