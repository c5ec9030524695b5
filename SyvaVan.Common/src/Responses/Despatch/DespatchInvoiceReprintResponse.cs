/*
 * EntityResponse whose payload type is ScanInvoicePackResultDTO; declares nothing further.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchInvoiceReprintResponse : EntityResponse<ScanInvoicePackResultDTO>
    {
    }
}
