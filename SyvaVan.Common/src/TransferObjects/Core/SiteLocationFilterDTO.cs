using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// IncludeInactive defaults to false, so inactive sites are left out.
    /// </summary>
    public sealed class SiteLocationFilterDTO : FilterTransferObject
    {
        #region Properties

        /// <summary>
        /// Indicates whether to include any inactive site locations.
        /// </summary>
        public bool IncludeInactive { get; set; }

        #endregion
    }
}
