/*
 * Search response whose rows are DespatchInvoiceHeaderDTO; declares no members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class InvoiceSearchResponse : SearchEntityResponse<DespatchInvoiceHeaderDTO>
    {
    }
}
