/*
 * Adds to CustomResponse an InvoicePrints list of DespatchInvoiceDTO, which stays null until
 * assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchIssueListResponse : CustomResponse
    {
        public List<DespatchInvoiceDTO> InvoicePrints { get; set; }
    }
}
