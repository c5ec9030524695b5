/*
 * Requests one trackable status for a list of pack ids. It derives from VersionedObject, not
 * TransferObject.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;

    public sealed class InventoryBulkUpdateValidateDTO : VersionedObject
    {
        #region Properties

        public IList<Guid> PackIds { get; set; }

        public bool NewTrackableStatus { get; set; }

        #endregion
    }
}
