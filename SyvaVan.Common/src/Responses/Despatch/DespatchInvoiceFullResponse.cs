/*
 * EntityResponse specialised to DespatchInvoiceFullDTO; adds no members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchInvoiceFullResponse : EntityResponse<DespatchInvoiceFullDTO>
    {
    }
}
