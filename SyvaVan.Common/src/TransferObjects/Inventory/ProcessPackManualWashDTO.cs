/*
 * Adds no members to ProcessPackDTO. It only gives this request its own sealed type.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ProcessPackManualWashDTO : ProcessPackDTO
    {
        #region Properties

        #endregion
    }
}
