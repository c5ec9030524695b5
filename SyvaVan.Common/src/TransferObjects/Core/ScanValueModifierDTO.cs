using System;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// DTO object for ScanValueModifierDTO
    /// </summary>
    public class ScanValueModifierDTO : VersionedObject
    {
        #region Public Properties
        /// <summary>
        /// Prefix and suffix settings for scanned values.
        /// </summary>
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public bool IsAutoEnter { get; set; }
        #endregion
    }

    /// <summary>
    /// DTO object for the FILTERING, PAGING and SORTING of rich-object ScanValueModifierFullDTO
    /// </summary>
    public sealed class ScanValueModifierFilterDTO : FilterTransferObject
    {
        #region Public Properties

        /// <summary>
        /// Inactive settings are returned only when IncludeInactive is set; results are limited to
        /// the given site.
        /// </summary>
        public bool IncludeInactive { get; set; }

        public Guid SiteLocationId { get; set; }

        #endregion
    }

    /// <summary>
    /// DTO object that inherits ScanValueModifierDTO with FULL ScanValueModifierDTO info.
    /// This type contains all of the navigation and reference properties identified as part of the design
    /// </summary>
    public sealed class ScanValueModifierFullDTO : ScanValueModifierDTO
    {
        #region Public Properties

        /// <summary>
        /// Site these settings belong to, and an example scan value that uses them.
        /// </summary>
        public Guid SiteLocationId { get; set; }

        public string ExampleScanValue { get; set; }

        #endregion
    }

    /// <summary>
    /// DTO object that inherits ScanValueModifierDTO PLUS any values needed for the header state
    /// </summary>
    public sealed class ScanValueModifierHeaderDTO : ScanValueModifierDTO
    {
    }
}
