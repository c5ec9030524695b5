/*
 * Fetches the print data for a transfer note, then shows it on screen or sends it straight to a
 * printer. PrintTransferNote dispatches a GetTransferPrintRequest and acts only on a successful
 * response. If no printer is selected, it falls back to the default laser printer. A
 * print-to-screen printer opens DisplayTransferNoteView in the popup region with the entity. Any
 * other printer goes to the imported direct print service along with the delivery copy count.
 * Failures in that step are published as an error event instead of being thrown.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.Transfer.Services
{
    [Export(typeof(ITransferPrintService))]
    public sealed class TransferPrintService : NavigationAwareViewModel, ITransferPrintService
    {
        [ImportingConstructor]
        public TransferPrintService()
        {
        }

        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        public void PrintTransferNote(Guid id)
        {
            DataService.DispatchRequest<GetTransferPrintRequest, Common.Responses.Transfer.TransferPrintResponse>(
                new GetTransferPrintRequest { EntityId = id }, response =>
                {
                    // An unsuccessful response is dropped: nothing prints and no error event is
                    // raised.
                    if (response.IsSuccess)
                    {
                        // Writes the default back into the response entity, so the preview or
                        // print step sees a printer name. Both null and empty count as unset.
                        if (string.IsNullOrEmpty(response.Entity.Transfer.SelectedPrinter))
                        {
                            response.Entity.Transfer.SelectedPrinter = PrinterService.DefaultLaserPrinter;
                        }

                        try
                        {
                            if (PrinterService.IsPrintToScreen(response.Entity.Transfer.SelectedPrinter))
                            {
                                // Adds DataInContext=True to the query string, and the entity
                                // travels with the navigation call.
                                var query = new UriQuery { { "DataInContext", true.ToString() } };
                                NavigateToView("PopupRegion", "DisplayTransferNoteView", query, response.Entity);
                            }
                            else
                            {
                                DirectPrintService.PrintTransferNote(response.Entity, response.Entity.Transfer.SelectedPrinter, response.Entity.Transfer.DeliveryCopies);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only exceptions from the preview or print step are caught. Content
                            // shows ex.Message after a line break, and FullMessage holds the
                            // complete exception text.
                            EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(
                                new ShowRequestResponseErrorEventArgs
                                {
                                    Title = "Print Error",
                                    Content = string.Format("There has been an error printing document{0} - {1}", Environment.NewLine, ex.Message),
                                    FullMessage = ex.ToString(),
                                    VersionError = false
                                });
                        }
                    }
                });
        }
    }
}
