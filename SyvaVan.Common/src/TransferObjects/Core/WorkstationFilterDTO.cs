using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class WorkstationFilterDTO : FilterTransferObject
    {
        #region Properties

        /// <summary>
        /// Always true, so workstation listings are paged.
        /// </summary>
        public override bool IsPagingRequired => true;

        /// <summary>
        /// Indicates whether to include any inactive workstations.
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Indicates whether only workstations that have licences installed
        /// should be included. This is the default for most scenarios, but
        /// setting to false allows listing of unlicenced workstations.
        /// </summary>
        public bool ShowLicencedOnly { get; set; }

        /// <summary>
        /// Name criteria; ShowLicencedOnly starts false, so unlicenced workstations are included
        /// unless it is set.
        /// </summary>
        public string WorkstationName { get; set; }

        public string Nickname { get; set; }

        #endregion
    }
}
