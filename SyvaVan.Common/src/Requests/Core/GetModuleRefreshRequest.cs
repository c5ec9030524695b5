using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get module refresh status
    /// </summary>
    public sealed class GetModuleRefreshRequest: GetEntityRequest
    {
        #region Properties

        /// <summary>
        /// Gets or sets the unique Id of the Workstation
        /// </summary>
        public Guid WorkstationId { get; set; }

        #endregion
    }
}
