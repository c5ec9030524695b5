/*
 * List response of ForeignKeyItem entries, adding nothing to EntityListResponse.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class WorkstationListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
