/*
 * Uses SaveEntityListRequest rather than SaveEntityRequest, over ManualWashPackDTO.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveManualWashPackRequest : SaveEntityListRequest<ManualWashPackDTO>
    {
    }
}
