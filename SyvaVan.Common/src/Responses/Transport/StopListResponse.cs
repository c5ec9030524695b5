/*
 * Returns stops as a list of foreign key items.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Transport
{
    public sealed class StopListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
