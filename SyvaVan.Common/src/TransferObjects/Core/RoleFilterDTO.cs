using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Filters roles by description; inactive roles are left out unless IncludeInactive is set.
    /// </summary>
    public sealed class RoleFilterDTO : FilterTransferObject
    {
        #region Properties

        /// <summary>
        /// Indicates whether to include any inactive roles.
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Description to filter on.
        /// </summary>
        public string Description { get; set; }

        #endregion
    }
}
