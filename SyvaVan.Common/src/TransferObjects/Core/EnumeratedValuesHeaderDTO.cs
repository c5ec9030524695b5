/*
 * Concrete enumerated value type that adds nothing to its base.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class EnumeratedValuesHeaderDTO : EnumeratedValuesDTO
    {
        #region Properties

        #endregion
    }
}
