/*
 * Derives from EntityListResponse with ForeignKeyItem entries and adds no members.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects;

    public sealed class PackingMachineListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
