/*
 * Adds the role's permissions as foreign-key items.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class RoleFullDTO : RoleDTO
    {
        #region Properties

        public List<ForeignKeyItem> Permissions { get; set; }

        #endregion
    }
}
