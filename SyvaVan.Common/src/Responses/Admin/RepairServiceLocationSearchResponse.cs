/*
 * Search response that returns RepairServiceLocationHeaderDTO rows, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class RepairServiceLocationSearchResponse : SearchEntityResponse<RepairServiceLocationHeaderDTO>
    {
    }
}
