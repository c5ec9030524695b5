/*
 * Sealed SearchEntityRequest filtered by a DespatchInvoiceFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SearchInvoiceRequest: SearchEntityRequest<DespatchInvoiceFilterDTO>
    {}
}
