/*
 * Returns the manual wash pack objects from a save as a list.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class SaveManualWashPackResponse : EntityListResponse<ManualWashPackDTO>
    {
    }
}
