/*
 * Concrete contact type that adds no members to its base.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class ContactHeaderDTO : ContactDTO
    {
        #region Properties

        #endregion
    }
}
