/*
 * EntityResponse over DespatchInvoiceDTO, the item type DespatchIssueListResponse lists.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchInvoiceResponse : EntityResponse<DespatchInvoiceDTO>
    {
    }
}
