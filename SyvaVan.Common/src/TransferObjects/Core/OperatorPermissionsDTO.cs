/*
 * Adds a permission list to an operator.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class OperatorPermissionsDTO : OperatorDTO
    {
        #region Fields

        /// <summary>
        /// Backing field for Permissions; the property passes values straight through, so the list
        /// is null until assigned.
        /// </summary>
        private List<PermissionHeaderDTO> permissions;

        #endregion

        #region Properties

        public List<PermissionHeaderDTO> Permissions
        {
            get => this.permissions;
            set => this.permissions = value;
        }
        #endregion
    }
}
