/*
 * List response of ForeignKeyItem entries; SiteLocationWithCodeListResponse uses
 * ForeignKeyItemWithCode instead.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SiteLocationListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
