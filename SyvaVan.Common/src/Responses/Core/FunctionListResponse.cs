/*
 * List response of ForeignKeyItem entries, set apart from other such lists only by type.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class FunctionListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
