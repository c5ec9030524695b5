/*
 * Returns theatre product types as a list of foreign key items.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreProductTypeListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
