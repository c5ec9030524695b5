/*
 * EntityResponse over BatchIssueHistoryDTO, with an empty class body.
 */
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Common.Responses.IAP
{
    public sealed class BatchIssueHistoryResponse : EntityResponse<BatchIssueHistoryDTO>
    {
    }
}
