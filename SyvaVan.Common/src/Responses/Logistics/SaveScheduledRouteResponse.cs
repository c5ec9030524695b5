using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Reply to saving a scheduled route, with the invoices to print for it.
    /// </summary>
    public sealed class SaveScheduledRouteResponse : CustomResponse
    {
        public List<DespatchInvoiceDTO> InvoicePrints { get; set; }
    }
}
