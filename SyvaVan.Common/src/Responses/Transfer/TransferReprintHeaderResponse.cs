/*
 * Two reprint responses: paged search results of reprint records, and one pack scan result in
 * Entity.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Responses.Transfer
{
    public sealed class TransferReprintSearchResponse : SearchEntityResponse<TransferReprintDTO>
    {
    }

    public sealed class TransferReprintPackScanResponse : EntityResponse<TransferObjects.Despatch.TransferReprintPackScanResultDTO>
    {
    }
}
