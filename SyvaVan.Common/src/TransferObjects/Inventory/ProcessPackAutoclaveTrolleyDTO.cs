/*
 * Adds no members to ProcessPackDTO. It only gives this request its own sealed type.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ProcessPackAutoclaveTrolleyDTO : ProcessPackDTO
    {
        #region Properties 
        #endregion
    }
}
