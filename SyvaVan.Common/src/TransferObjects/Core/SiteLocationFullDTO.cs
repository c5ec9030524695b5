using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Adds a contact link, barcode prefixes and the offsite settings flag to the base site fields;
    /// GIAIPrefix is separate from the inherited PackCodePrefix.
    /// </summary>
    public sealed class SiteLocationFullDTO : SiteLocationDTO
    {
        #region Properties

        /// <summary>
        /// Contact record identifier; a plain Guid, so it is always sent, even when unset.
        /// </summary>
        public Guid ContactId { get; set; }

        public Guid SettingSiteLocation { get; set; }

        /// <summary>
        /// The site's department/unit acronym.
        /// </summary>
        public string UnitAcronym { get; set; }

        /// <summary>
        /// Prefix used on generated GIAI (GS1 code) codes.
        /// </summary>
        public string GIAIPrefix { get; set; }

        /// <summary>
        /// Numeric 'site' reference code used as part of the GIAI (GS1 code)
        /// as apart of the unique pack identifier.
        /// </summary>
        public string GIAISiteReference { get; set; }

        /// <summary>
        /// Prefix used on pre-GS1 (legacy) bar codes.
        /// </summary>
        public string GLNPrefix { get; set; }

        /// <summary>
        /// Is used by Logistics to determine whether the site location should
        /// follow the control site's settings or it's own (default behaviour).
        /// </summary>
        public bool OffsiteSettingsIndependent { get; set; }
        #endregion
    }
}
