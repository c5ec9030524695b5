/*
 * Returns transfer workstations as a list of foreign key items.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferWorkstationListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
