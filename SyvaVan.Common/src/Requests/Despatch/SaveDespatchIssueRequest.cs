/*
 * Custom request wrapping one DespatchIssueDTO instead of using SaveEntityRequest.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveDespatchIssueRequest: CustomRequest
    {
        public DespatchIssueDTO DespatchIssue { get;set; }
    }
}
