/*
 * Adds the owner, current and original owner site ids, plus associated transfer points, to the
 * trolley base. The site ids read as Guid.Empty when unset.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class TrolleyFullDTO : TrolleyDTO
    {
        #region Public Properties

        public System.Guid OwnerSiteId { get; set; }

        public System.Guid CurrentSiteId { get; set; }

        public System.Guid OriginalOwnerSiteId { get; set; }

        public List<ForeignKeyItem> AssociatedTransferPoints { get; set; }

        #endregion
    }
}
