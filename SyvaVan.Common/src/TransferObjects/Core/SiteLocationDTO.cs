using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Base site location shared by the header and full forms.
    /// </summary>
    public class SiteLocationDTO : VersionedObject
    {
        #region Properties

        public string Description { get; set; }

        /// <summary>
        /// Short code, separate from Description, which supplies the lookup item text.
        /// </summary>
        public string ShortCode { get; set; }

        /// <summary>
        /// Site's main department contact name.
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// Site's main contact physical address.
        /// </summary>
        public string ContactAddress { get; set; }

        /// <summary>
        /// Indicates whether the site has a logo image that can appear on
        /// labels and reporting.
        /// </summary>
        public Boolean HasLogo { get; set; }

        public bool IsLoanSite { get; set; }

        /// <summary>
        /// Indicates whether the site has a decontamination logo image that can appear on
        /// labels and reporting.
        /// </summary>
        public Boolean HasDeconLogo { get; set; }

        /// <summary>
        /// Prefix used on generated (GIAI/GS1) codes.
        /// </summary>
        public string PackCodePrefix { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Lookup item built from Id, Description and IsActive; PackCodePrefix is not included.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem()
        {
            return new ForeignKeyItem(
                this.Id,
                this.Description,
                this.IsActive
            );
        }

        /// <summary>
        /// Like ToForeignKeyItem, but also carries PackCodePrefix as the item's code.
        /// </summary>
        public ForeignKeyItemWithCode ToForeignKeyItemWithCode()
        {
            return new ForeignKeyItemWithCode(
                this.Id,
                this.Description,
                this.IsActive,
                this.PackCodePrefix
            );
        }

        #endregion
    }
}
