/*
 * Role summary with an optional protected type.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class RoleHeaderDTO : RoleDTO
    {
        #region Properties

        public ProtectedTypeEnum? ProtectedType { get; set; }

        /// <summary>
        /// True whenever ProtectedType holds any value.
        /// </summary>
        public bool IsProtected => this.ProtectedType.HasValue;

        #endregion
    }
}
