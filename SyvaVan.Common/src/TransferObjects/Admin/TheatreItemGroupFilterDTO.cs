namespace SyvaVan.Common.TransferObjects.Admin {

    using System;

    /// <summary>
    /// Filter to narrow results when retrieving data about theatre item groups
    /// </summary>
    public sealed class TheatreItemGroupFilterDTO : FilterTransferObject {
        #region Public Properties

        /// <summary>
        /// Always true, so theatre item group searches are always paged.
        /// </summary>
        public override bool IsPagingRequired {
            get {
                return true;
            }
        }

        /// <summary>
        /// Flag to include inactive records in return
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// This is the description. Defaulted to empty string as the GUI does not support setting of values to null
        /// </summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }

        /// <summary>
        /// This is the SiteLocationId to filter the preferences on. If not set then the results are not filtered.
        /// </summary>
        /// <seealso cref="Guid?"/>
        public Guid? SiteLocationId { get; set; }
        #endregion
    }
}
