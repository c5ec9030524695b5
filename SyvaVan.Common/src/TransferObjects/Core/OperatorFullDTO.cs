/*
 * Adds the operator's roles as a list of foreign-key items, which is null until assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class OperatorFullDTO : OperatorDTO
    {
        #region Properties

        public List<ForeignKeyItem> Roles { get; set; }

        #endregion
    }
}
