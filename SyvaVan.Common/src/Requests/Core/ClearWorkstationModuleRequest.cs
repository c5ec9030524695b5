using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to clear to workstation module
    /// </summary>
    public sealed class ClearWorkstationModuleRequest: CustomRequest
    {
        #region Properties

        /// <summary>
		/// Gets or sets the unique Id of the Workstation
		/// </summary>
		public Guid WorkstationId { get; set; }

        #endregion
    }
}
