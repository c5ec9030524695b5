using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class OperatorScanCredentialsDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Identifies the operator by username alone; no password is part of this request.
        /// </summary>
        public String Username { get; set; }

        /// <summary>
        /// The workstation site location identifier to check against the
        /// operator's roles/permissions.
        /// </summary>
        public Guid SiteLocationId { get; set; }

        #endregion
    }
}
