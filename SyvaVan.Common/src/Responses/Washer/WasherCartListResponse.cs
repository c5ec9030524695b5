/*
 * Returns an unpaged list of washer cart header records.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherCartListResponse : EntityListResponse<WasherCartHeaderDTO>
    {
    }
}
