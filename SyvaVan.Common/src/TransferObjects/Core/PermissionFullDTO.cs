using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Data-transfer object representing a permission and its
    /// full set of standard attributes.
    /// </summary>
    public sealed class PermissionFullDTO : PermissionDTO
    {
        #region Constructors
        #endregion
    }
}
