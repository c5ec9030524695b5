/*
 * Printing contract for despatch: one call prints documents for a batch of invoices, the other
 * prints a transfer note for one invoice and service, each taking print options and the current
 * navigation context.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Despatch.Models;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Despatch.Services
{
    /// <summary>
    /// Despatch specific service
    /// </summary>
    public interface IDespatchPrintService
    {
        void PrintDespatchDocuments(List<DespatchInvoiceDTO> invoiceList, NavigationContext navigationContext, DespatchPrintOptionsData printOptions);
        void PrintDespatchTransferNote(
            DespatchInvoiceDTO invoice,
            DespatchPrintServiceDTO service,
            NavigationContext navigationContext,
            DespatchPrintOptionsData printOptions
        );
    }
}
