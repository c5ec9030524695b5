using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Data-transfer object representing a permission's standard attributes.
    /// </summary>
    public sealed class PermissionHeaderDTO : PermissionDTO
    {
        #region Constructors
        #endregion
    }
}
