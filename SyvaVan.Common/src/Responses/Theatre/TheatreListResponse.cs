/*
 * Returns theatres as a list of foreign key items.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
