/*
 * Fetches tag label data for a set of stock ids and then either shows it in a popup view or sends
 * it straight to a printer. DisplayTagLabels dispatches a GetStockTagLabelRequest through the
 * inherited DataService. In the response callback, a response that is not successful is dropped
 * with no message. The printer name "Default" is swapped for PrinterService.DefaultTagPrinter, and
 * the name "Screen" selects on-screen display. Exceptions thrown while navigating or printing are
 * caught and published as a ShowRequestResponseErrorEvent rather than rethrown.
 */
namespace SyvaVan.Client.Modules.Stock.Services
{
    #region Using Directives

    using Microsoft.Practices.Prism;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Printing.DataServices;
    using SyvaVan.Common.Requests.Stock;
    using SyvaVan.Common.Responses.Stock;
    using SyvaVan.Common.TransferObjects.Stock;

    #endregion

    [Export(typeof(IStockPrintService))] 
    public sealed class StockPrintService : NavigationAwareViewModel, IStockPrintService
    {
        #region Imports

        /// <summary>
        /// Filled in by MEF property injection, so it is null until composition has run.
        /// </summary>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }

        #endregion

        #region IStockPrintService Members


        public void DisplayTagLabels(StockPrintLabelDTO dto)
        {
            // ToList copies the ids into a new list, so later changes to dto.StockIds do not alter
            // the request already built.
            DataService.DispatchRequest<GetStockTagLabelRequest, StockTagLabelResponse>(
                new GetStockTagLabelRequest
                {
                    StockIds = dto.StockIds.ToList()
            },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        // The swap writes into the caller's dto, so afterwards its SelectedPrinter
                        // holds the actual default printer name instead of "Default".
                        if (dto.SelectedPrinter == "Default")
                        {
                            dto.SelectedPrinter = PrinterService.DefaultTagPrinter;
                        }

                        try
                        {
                            // This comparison runs after the swap, so it sees the resolved printer
                            // name.
                            if (dto.SelectedPrinter == "Screen")
                            {
                                //query string
                                var query = new UriQuery { { "NumberOfCopies", dto.NoOfCopies.ToString() } };
                                query.Add("PrintCode", dto.CodeToPrint.Key.ToString());
                                query.Add("DataInContext", true.ToString());

                                //work-around: view is added to the popup region to bypass prism's dependency check
                                //this enableds us to re-use the same view
                                NavigateToView(
                                    "PopupRegion",
                                    "DisplayStockTagView",
                                    query,
                                    response.Entities);
                            }
                            else
                            {
                                DirectPrintService.PrintStockTagLabels(response.Entities, dto.CodeToPrint.Key, dto.SelectedPrinter, dto.NoOfCopies, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Title and Content are for display. FullMessage holds ex.ToString(),
                            // which includes the stack trace.
                            EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Publish(
                                new ShowRequestResponseErrorEventArgs
                                {
                                    Title = "Print Error",
                                    Content = String.Format("There has been an error printing tag label{0} - {1}", Environment.NewLine, ex.Message),
                                    FullMessage = ex.ToString()
                                });
                        }
                    }
                }
            );

        }

        #endregion
    }


}
