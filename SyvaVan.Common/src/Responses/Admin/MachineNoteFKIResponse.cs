/*
 * Single-entity response carrying one ForeignKeyItem, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class MachineNoteFKIResponse : EntityResponse<ForeignKeyItem>
    {
    }
}
