/*
 * Adds to CustomResponse a list of DespatchInvoicePackDTO in InvoicePacks, null until assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchInvoiceRemoveResponse : CustomResponse
    {
        public List<DespatchInvoicePackDTO> InvoicePacks { get; set; }
    }
}
