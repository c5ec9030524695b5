/*
 * Sends stock pick lists and stock issue notes either to an on-screen popup view or straight to
 * the default laser printer, depending on whether that printer is set to print to screen. A pick
 * list is printed from an issue the caller already holds, always as one copy. Issue notes are
 * first fetched by id through an asynchronous request, and its callback passes the results and the
 * copy count on to the private printing step. Both printing paths catch any exception and publish
 * it as a print error event instead of throwing, so callers get no failure back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.CrossModule.Services
{
    /// <summary>
    /// Print service for stock issues
    /// </summary>
    [Export(typeof(IStockIssuePrintService))]
	public sealed class StockIssuePrintService : NavigationAwareViewModel, IStockIssuePrintService
    {
        /// <summary>
        /// Filled by property import after the constructor has run; it is used only on the
        /// direct-print branches.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService
        {
            get;
            set;
        }

	    private readonly IPrinterService _printerService;
        private readonly IAuthorizationService _authorizationService;

        [ImportingConstructor]
        public StockIssuePrintService(IPrinterService printerService, IAuthorizationService authorizationService)
        {
            _printerService = printerService;
            _authorizationService = authorizationService;
        }

        /// <summary>
        /// On screen, the issue itself goes to the popup as its context object; otherwise exactly
        /// one copy is sent to the default laser printer.
        /// </summary>
        public void ProducePickList(StockIssueFullDTO issue)
        {
            try
            {
                if (PrinterService.IsPrintToScreen(PrinterService.DefaultLaserPrinter))
                {
                    // The same DataInContext parameter is sent with both popups, each time paired
                    // with the object passed as the last navigation argument.
                    var navigationParameters = new UriQuery {{"DataInContext", true.ToString()}};
                    NavigateToView("PopupRegion", "DisplayStockPickListView", navigationParameters, issue);
                }
                else
                    DirectPrintService.PrintStockPickList(issue, PrinterService.DefaultLaserPrinter, 1);
            }
            catch (Exception ex)
            {
                // The user sees the short exception message, while FullMessage carries the whole
                // exception text including its stack trace.
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = String.Format("There has been an error printing document{0} - {1}", Environment.NewLine, ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }

        /// <summary>
        /// The request completes asynchronously, and only the callback prints. A null or empty
        /// result list means nothing is shown or printed and no error is raised. The number of
        /// copies comes from the response, not from the caller.
        /// </summary>
        public void PrintIssueNote(List<Guid> issueIds)
        {
            DataService.DispatchRequest<GetIssuedListForPrintRequest, PrintIssuedListResponse>(new GetIssuedListForPrintRequest { IssueIds = issueIds },
                                                                                                response => {
                                                                                                     if (response.Results != null && response.Results.Count > 0)
                                                                                                     {
                                                                                                         PrintIssueNotes(response.Results,response.NoOfCopies);
                                                                                                     }
                                                                                                 });
        }

        private void PrintIssueNotes(IList<PrintIssuedStockNoteDTO> issueNotes, int issueNoteCopies)
        {
            try
            {
                // A copy count of zero or less skips printing entirely, even the screen popup; for
                // example, NoOfCopies 0 in the response means nothing happens.
                if (issueNoteCopies > 0)
                {
                    if ( PrinterService.IsPrintToScreen(PrinterService.DefaultLaserPrinter) )
                    {
                        var navigationParameters = new UriQuery {{"DataInContext", true.ToString()}};
                        NavigateToView("PopupRegion", "DisplayStockIssueNoteView", navigationParameters, issueNotes);
                    }
                    else
                        DirectPrintService.PrintStockIssueNotes(issueNotes, PrinterService.DefaultLaserPrinter, issueNoteCopies);
                }
            }
            catch (Exception ex)
            {
                EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                {
                    Title = "Print Error",
                    Content = String.Format("There has been an error printing document{0} - {1}", Environment.NewLine, ex.Message),
                    FullMessage = ex.ToString(),
                    VersionError = false
                });
            }
        }
	}
}
