using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a Workstations assigned to a given Transfer Point
    /// </summary>
    public sealed class GetWorkstationsAssignedToTransferPointRequest: CustomRequest
    {
        #region Properties
        /// <summary>
        /// Gets or sets the Id of the Transfer Point whose assigned workstations are returned.
        /// </summary>
        public Guid TransferPointId { get; set; }
        #endregion
    }
}
