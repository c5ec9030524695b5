/*
 * Filter criteria for contact lookups: a switch for inactive records plus free-text name and
 * address fields, each of which is null unless set.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class ContactFilterDTO : FilterTransferObject
    {
        #region Properties

        /// <summary>
        /// Indicates whether to include any inactive locations.
        /// </summary>
        public bool IncludeInactive { get; set; }

        public string ContactName { get; set; }

        public string Address { get; set; }

        public string Town { get; set; }

        public string County { get; set; }

        public string Postcode { get; set; }

        public string Country { get; set; }
        #endregion
    }
}
