using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// IncludeInactive defaults to false, leaving inactive permissions out.
    /// </summary>
    public sealed class PermissionFilterDTO : FilterTransferObject
    {
        #region Properties

        /// <summary>
        /// Indicates whether to include any inactive permissions.
        /// </summary>
        public bool IncludeInactive { get; set; }

        #endregion
    }
}
