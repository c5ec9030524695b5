/*
 * List response of ForeignKeyItem entries, with an empty body beyond the base.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class RepairServiceLocationListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
