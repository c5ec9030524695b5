/*
 * Carries a single site location identifier; being a non-nullable Guid, it defaults to Guid.Empty.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class LoginSiteLocationDTO : TransferObject
    {
        #region Properties

        public Guid SiteLocationId { get; set; }

        #endregion
    }
}
