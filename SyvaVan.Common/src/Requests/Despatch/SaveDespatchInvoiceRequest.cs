/*
 * Sealed SaveEntityRequest carrying a DespatchInvoiceDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveDespatchInvoiceRequest: SaveEntityRequest<DespatchInvoiceDTO>
    { }
}
