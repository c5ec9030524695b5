/*
 * List response of PackMachineContentDTO entries, which come from the Inventory transfer objects.
 */
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MachineContentsHistoryResponse : EntityListResponse<PackMachineContentDTO>
    {
    }
}
