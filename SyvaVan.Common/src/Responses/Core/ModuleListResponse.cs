/*
 * List response of ForeignKeyItem entries; the class declares nothing further.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ModuleListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
