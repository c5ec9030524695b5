/*
 * List response of ForeignKeyItem entries with an empty class body.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class OperatorListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
