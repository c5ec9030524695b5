/*
 * Adds loan destination sites to a site location.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class SiteLocationHeaderDTO : SiteLocationDTO
    {
        #region Properties

        public IList<ForeignKeyItem> LoanDestinationSites { get; set; }

        /// <summary>
        /// Set separately from LoanDestinationSites; nothing here keeps the flag in step with the
        /// list.
        /// </summary>
        public bool HasLoanDestinationSites { get; set; }
        #endregion
    }
}
