/*
 * List response typed to LookupHeaderDTO, adding nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class LookupListResponse : EntityListResponse<LookupHeaderDTO>
    {
    }
}
