/*
 * List response of ForeignKeyItemWithCode entries rather than plain ForeignKeyItem.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SiteLocationWithCodeListResponse : EntityListResponse<ForeignKeyItemWithCode>
    {
    }
}
