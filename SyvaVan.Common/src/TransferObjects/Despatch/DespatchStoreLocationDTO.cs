/*
 * Names a despatch store location by its description and links it to a site location through
 * SiteLocationId, on top of the VersionedObject base.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public class DespatchStoreLocationDTO : VersionedObject
    {
        #region [+Settings with Overrides]

        public Guid SiteLocationId { get; set; }

        public String Description { get; set; }

        #endregion
    }
}
