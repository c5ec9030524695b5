using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to be used when setting module message to null
    /// </summary>
    public sealed class ClearModuleMessageRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// Gets or Sets the module ModuleName
        /// </summary>
        public ModuleEnum ModuleName { get; set; }

        #endregion
    }
}
