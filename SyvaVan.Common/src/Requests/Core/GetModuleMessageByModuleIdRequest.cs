using System;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to be used when getting associated module message for a module
    /// </summary>
    public sealed class GetModuleMessageByModuleIdRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// Gets or Sets the module Id
        /// </summary>
        public Guid ModuleId { get; set; }

        #endregion
    }
}
