using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base class for external service settings.
    /// </summary>
    public abstract class ExternalServiceDTO : VersionedObject
    {
        #region Public Properties
        public string Name { get; set; }

        public bool IsDeleteOldFile { get; set; }
        public bool UserCodeInFileName { get; set; }
        public bool GIAIInFileName { get; set; }

        public List<ForeignKeyItem> SiteLocations { get; set; }
        /// <summary>
        /// True only when SiteLocations holds at least one item; null or empty means the service is
        /// not restricted to any site.
        /// </summary>
        public bool RestrictSiteLocation => SiteLocations != null && SiteLocations.Any();
        #endregion
    }

    /// <summary>
    /// DTO object for the FILTERING, PAGING and SORTING of rich-object ExternalService
    /// </summary>
    public class ExternalServiceFilterDTO : FilterTransferObject
    {
        #region Public Properties

        /// <summary>
        /// Inactive services are returned only when IncludeInactive is set.
        /// </summary>
        public bool IncludeInactive { get; set; }

        #endregion
    }

    /// <summary>
    /// DTO object that inherits ExternalServiceDTO with the skeletal state of an ExternalServiceDTO object
    /// </summary>
    public class ExternalServiceFullDTO : ExternalServiceDTO
    {
        #region Public Properties

        /// <summary>
        /// Identifier code, checklist style and last connection information date.
        /// </summary>
        public string IdentifierCode { get; set; }

        public string ChecklistStyle { get; set; }

        public DateTime? LastConnectionInfomationDate { get; set; }

        #endregion
    }
    
    /// <summary>
    /// DTO object that inherits ExternalServiceDTO PLUS any values needed for the header state
    /// </summary>
    public class ExternalServiceHeaderDTO : ExternalServiceDTO
    {
        #region Public Properties

        /// <summary>
        /// Header view adding last connection, status text, restricted sites and the number to
        /// extract.
        /// </summary>
        public DateTime? LastConnectionDate { get; set; }

        public string ChecklistStyleName { get; set; }

        public string StatusMessage { get; set; }

        public string RestrictedSites { get; set; }

        public int NumberToExtract { get; set; }
        #endregion
    }
}
