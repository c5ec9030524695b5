/*
 * Fetches tag-label data for the given stock ids, then shows the labels in a popup view or sends
 * them straight to a printer. When the response succeeds, a "Default" printer choice is first
 * replaced by the printer service's default tag printer. A printer name of "Screen" then opens a
 * view with the fetched entities, and any other name goes to the direct print service. Exceptions
 * from either path are published as an error event. The callback does nothing when the response is
 * not successful.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.Services
{
    [Export(typeof(IStockModuleManagementPrintService))]
    public sealed class StockModuleManagementPrintService : NavigationAwareViewModel, IStockModuleManagementPrintService
    {
        /// <summary>
        /// Set by MEF property import and used only on the non-screen branch.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        public void PrintTagLabels(StockPrintLabelDTO dto)
        {
            // ToList gives the request its own list of ids. All printing happens inside the
            // response callback.
            DataService.DispatchRequest<GetStockTagLabelRequest, StockTagLabelResponse>(new GetStockTagLabelRequest
            {
                StockIds = dto.StockIds.ToList()
            }, response =>
            {
                if (response.IsSuccess)
                {
                    // "Default" is resolved before the screen/printer choice, and the resolved
                    // name is written back onto dto. If the default tag printer is itself
                    // "Screen", the popup path is taken.
                    if (dto.SelectedPrinter == "Default")
                    {
                        dto.SelectedPrinter = PrinterService.DefaultTagPrinter;
                    }
                    // Navigation and direct printing share this try, so a failure in either
                    // becomes a published error instead of escaping the callback.
                    try
                    {
                        if (dto.SelectedPrinter == "Screen")
                        {
                            // Every query value is a string. For example, 2 copies and code key 3
                            // give NumberOfCopies=2, PrintCode=3 and DataInContext=True.
                            var uriQuery = new UriQuery();
                            uriQuery.Add("NumberOfCopies", dto.NoOfCopies.ToString());
                            uriQuery.Add("PrintCode", dto.CodeToPrint.Key.ToString());
                            uriQuery.Add("DataInContext", true.ToString());

                            NavigateToView("PopupRegion", "DisplayStockTagView", uriQuery, response.Entities);
                        }
                        else
                        {
                            DirectPrintService.PrintStockTagLabels(response.Entities, dto.CodeToPrint.Key, dto.SelectedPrinter, dto.NoOfCopies, true);
                        }
                    }
                    catch (Exception ex)
                    {

                        // Content puts the exception message on a new line after the fixed text.
                        // FullMessage carries the whole exception text, including the stack trace.
                        EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(new ShowRequestResponseErrorEventArgs
                        {
                            Title = "Print Error",
                            Content = string.Format("There has been an error printing tag label{0} - {1}", Environment.NewLine, ex.Message),
                            FullMessage = ex.ToString(),
                            VersionError = false
                        });

                    }
                }
            });
        }
    }
}
