/*
 * Returns an unpaged list of washer header records.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherListResponse : EntityListResponse<WasherHeaderDTO>
    {
    }
}
