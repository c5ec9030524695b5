/*
 * Returns theatre products as a list of foreign key items.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreProductListResponse : EntityListResponse<ForeignKeyItem>
    { 
    }
}
